// Stands in for the Vuforia SDK (7.x) as the scripts use it: the AR camera (VuforiaBehaviour,
// VuforiaARController's callbacks, CameraDevice), cloud recognition (CloudRecoBehaviour with its
// ICloudRecoEventHandler list, the ObjectTracker's TargetFinder) and tracking events
// (TrackableBehaviour, and DefaultTrackableEventHandler, Vuforia's sample script). A recognition
// result comes from the host's `scan NAME METADATA`, a tracking change from `track NAME found|lost`.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Vuforia
{
    public class VuforiaARController
    {
        public static VuforiaARController Instance { get; } = new VuforiaARController();
        internal bool started;
        internal Action onStarted, onUpdated;
        Action<bool> onPause;

        // A callback registered after the start is called at once, as Vuforia does.
        public void RegisterVuforiaStartedCallback(Action callback) { onStarted += callback; if (started) callback(); }
        public void RegisterOnPauseCallback(Action<bool> callback) { onPause += callback; }
        public void RegisterTrackablesUpdatedCallback(Action callback) { onUpdated += callback; }
        public void UnregisterVuforiaStartedCallback(Action callback) { onStarted -= callback; }
        public void UnregisterOnPauseCallback(Action<bool> callback) { onPause -= callback; }
        public void UnregisterTrackablesUpdatedCallback(Action callback) { onUpdated -= callback; }
    }

    // The AR camera: Vuforia starts with it and handles one camera frame a frame while the camera runs.
    public class VuforiaBehaviour : MonoBehaviour
    {
        void Start()
        {
            VuforiaARController c = VuforiaARController.Instance;
            CameraDevice.Instance.Start();
            c.started = true;
            if (c.onStarted != null) c.onStarted();
        }
        void Update()
        {
            Action a = VuforiaARController.Instance.onUpdated;
            if (CameraDevice.Instance.running && a != null) a();
        }
        void OnDestroy()
        {
            CameraDevice.Instance.Stop();
            VuforiaARController.Instance.started = false;
        }
    }

    public class CameraDevice
    {
        public enum FocusMode { FOCUS_MODE_NORMAL, FOCUS_MODE_CONTINUOUSAUTO }
        public static CameraDevice Instance { get; } = new CameraDevice();
        internal bool running;
        public bool Start() { running = true; return true; }
        public bool Stop() { running = false; return true; }
        // The camera has every focus mode.
        public bool SetFocusMode(FocusMode mode) { return true; }
        // Vuforia hands out an image only in a format first asked for with SetFrameFormat, which
        // the scripts never call.
        public Image GetCameraImage(Image.PIXEL_FORMAT format) { return null; }
    }

    public class Image
    {
        public enum PIXEL_FORMAT { UNKNOWN_FORMAT, RGBA8888 }
    }

    public class VuforiaRenderer
    {
        [Flags] public enum FpsHint { NONE = 0, FAST = 4 }
        public static VuforiaRenderer Instance { get; } = new VuforiaRenderer();
        // Vuforia's advice on a phone: 30 frames a second, 60 when speed is asked for.
        public int GetRecommendedFps(FpsHint flags) { return (flags & FpsHint.FAST) != 0 ? 60 : 30; }
    }

    public class Tracker { }
    public class ObjectTracker : Tracker
    {
        public TargetFinder TargetFinder { get; } = new TargetFinder();
    }
    public class TrackerManager
    {
        public static TrackerManager Instance { get; } = new TrackerManager();
        readonly ObjectTracker objectTracker = new ObjectTracker();
        public T GetTracker<T>() where T : Tracker { return objectTracker as T; }
    }

    public class TargetFinder
    {
        public struct TargetSearchResult
        {
            public string TargetName;
            public string MetaData;
        }

        internal bool scanning;
        internal readonly Queue<TargetSearchResult> results = new Queue<TargetSearchResult>();
        readonly List<ImageTargetBehaviour> enabled = new List<ImageTargetBehaviour>();

        public bool StartRecognition() { scanning = true; return true; }
        public bool Stop() { scanning = false; results.Clear(); return true; }

        // The result's target is now tracked by the ImageTargetBehaviour of the given object.
        public ImageTargetBehaviour EnableTracking(TargetSearchResult result, GameObject gameObject)
        {
            ImageTargetBehaviour t = gameObject.GetComponent<ImageTargetBehaviour>();
            if (t == null) t = gameObject.AddComponent<ImageTargetBehaviour>();
            t.TrackableName = result.TargetName;
            enabled.Add(t);
            return t;
        }

        // Targets enabled from results are tracked no more.
        public void ClearTrackables(bool destroyGameObjects)
        {
            foreach (ImageTargetBehaviour t in enabled.Where(x => x != null))
            {
                t.TrackableName = "";
                if (destroyGameObjects) UnityEngine.Object.Destroy(t.gameObject);
            }
            enabled.Clear();
        }

        // The host's `scan`: the cloud answers a search only while recognition runs.
        internal static void Scan(string targetName, string metaData)
        {
            TargetFinder f = TrackerManager.Instance.GetTracker<ObjectTracker>().TargetFinder;
            if (!f.scanning) { UnityStub.Host.Print("[host] scan: cloud recognition is not running"); return; }
            f.results.Enqueue(new TargetSearchResult { TargetName = targetName, MetaData = metaData });
        }
    }

    public interface ICloudRecoEventHandler
    {
        void OnInitialized();
        void OnStateChanged(bool scanning);
        void OnNewSearchResult(TargetFinder.TargetSearchResult targetSearchResult);
    }

    // Starts recognition once initialised, then hands state changes and new results to its handlers.
    public class CloudRecoBehaviour : MonoBehaviour
    {
        readonly List<ICloudRecoEventHandler> handlers = new List<ICloudRecoEventHandler>();
        TargetFinder finder;
        bool reported;

        public void RegisterEventHandler(ICloudRecoEventHandler handler)
        {
            handlers.Add(handler);
            if (finder != null) handler.OnInitialized();
        }

        void Start()
        {
            finder = TrackerManager.Instance.GetTracker<ObjectTracker>().TargetFinder;
            finder.Stop();
            finder.ClearTrackables(false);
            foreach (ICloudRecoEventHandler h in handlers.ToArray()) h.OnInitialized();
            finder.StartRecognition();
        }

        void Update()
        {
            if (finder.scanning != reported)
            {
                reported = finder.scanning;
                foreach (ICloudRecoEventHandler h in handlers.ToArray()) h.OnStateChanged(reported);
            }
            while (finder.results.Count > 0)
            {
                TargetFinder.TargetSearchResult r = finder.results.Dequeue();
                foreach (ICloudRecoEventHandler h in handlers.ToArray()) h.OnNewSearchResult(r);
            }
        }
    }

    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public class TrackableBehaviour : MonoBehaviour
    {
        public enum Status { NOT_FOUND = -1, UNKNOWN, DETECTED, TRACKED, EXTENDED_TRACKED }
        readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();
        public string TrackableName { get; internal set; } = "";
        public Status CurrentStatus { get; private set; } = Status.UNKNOWN;

        public void RegisterTrackableEventHandler(ITrackableEventHandler handler) { handlers.Add(handler); }
        public bool UnregisterTrackableEventHandler(ITrackableEventHandler handler) { return handlers.Remove(handler); }

        // The host's `track`: the named target comes into the camera's view or leaves it.
        internal static void Track(string targetName, bool found)
        {
            Status now = found ? Status.TRACKED : Status.NOT_FOUND;
            TrackableBehaviour[] all = FindObjectsOfType<TrackableBehaviour>().Where(t => t.TrackableName == targetName).ToArray();
            if (all.Length == 0) UnityStub.Host.Print("[host] track: no target " + targetName + " is tracked");
            foreach (TrackableBehaviour t in all.Where(t => t.CurrentStatus != now))
            {
                Status before = t.CurrentStatus;
                t.CurrentStatus = now;
                foreach (ITrackableEventHandler h in t.handlers.ToArray())
                    try { h.OnTrackableStateChanged(before, now); } catch (Exception e) { Runtime.Report(e); }
            }
        }
    }
    public class ImageTargetBehaviour : TrackableBehaviour { }

    // Vuforia's sample handler: shows the target's content while it is tracked, hides it when lost.
    public class DefaultTrackableEventHandler : MonoBehaviour, ITrackableEventHandler
    {
        protected TrackableBehaviour mTrackableBehaviour;

        protected virtual void Start()
        {
            mTrackableBehaviour = GetComponent<TrackableBehaviour>();
            if (mTrackableBehaviour) mTrackableBehaviour.RegisterTrackableEventHandler(this);
        }
        protected virtual void OnDestroy()
        {
            if (mTrackableBehaviour) mTrackableBehaviour.UnregisterTrackableEventHandler(this);
        }

        public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
        {
            if (newStatus == TrackableBehaviour.Status.DETECTED || newStatus == TrackableBehaviour.Status.TRACKED || newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
                OnTrackingFound();
            else
                OnTrackingLost();
        }

        protected virtual void OnTrackingFound() { Show(true); }
        protected virtual void OnTrackingLost() { Show(false); }

        void Show(bool on)
        {
            foreach (Renderer r in GetComponentsInChildren<Renderer>(true)) r.enabled = on;
            foreach (Collider c in GetComponentsInChildren<Collider>(true)) c.enabled = on;
            foreach (Canvas c in GetComponentsInChildren<Canvas>(true)) c.enabled = on;
        }
    }
}
