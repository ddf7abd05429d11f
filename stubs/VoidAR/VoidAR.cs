// Stand-in for the VoidAR SDK (image-target tracking): the tracker keeps its targets by name and
// the one the camera sees (one at a time: finding another drops the last). Camera images (`camera FILE`) and found/lost (`marker NAME
// found|lost`) come from the host. VoidARMain, on the AR camera, takes the scene's Marker scripts
// as targets at start and hands each frame's found state to their UpdateState, as the engine does.
// getTrackStatus: 0 no target, 1 targets but none seen, 2 a target seen. A scene's markers go
// when it unloads. NativeVideoPlayer is the SDK's Java video player.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public class VoidAR
{
    public class Image2ImageTarget
    {
        public string imageUrl;
        public bool isMarkerLocal;
        public GameObject ImageTarget;
        public byte[] imagedata;
    }

    internal static VoidAR instance;
    internal readonly Dictionary<string, GameObject> targets = new Dictionary<string, GameObject>();
    internal string seen;
    int shapes;

    static VoidAR() { SceneManager.sceneUnloaded += Unloaded; }

    public static VoidAR GetInstance()
    {
        if (instance == null) instance = new VoidAR();
        return instance;
    }

    // A marker of an unloaded scene goes with it.
    static void Unloaded(Scene scene)
    {
        if (instance == null) return;
        foreach (KeyValuePair<string, GameObject> t in instance.targets.ToList())
            if ((object)t.Value != null && t.Value.scene == scene) instance.removeTarget(t.Key);
    }

    public bool isMarkerExist(string name) { return targets.ContainsKey(name); }

    public void addTargets(List<Image2ImageTarget> list)
    {
        foreach (Image2ImageTarget t in list)
        {
            // the target image starts the recognizer: it must be a picture
            if (t.imagedata == null || !new Texture2D(2, 2).LoadImage(t.imagedata)) { Debug.LogError("[voidar] no image for target " + t.imageUrl); continue; }
            targets[t.imageUrl] = t.ImageTarget;
            Debug.Log("[voidar] target added " + t.imageUrl);
        }
    }

    public void removeTarget(string name)
    {
        if (targets.Remove(name)) Debug.Log("[voidar] target removed " + name);
        if (seen == name) seen = null;
    }

    public void reset()
    {
        targets.Clear();
        seen = null;
        Debug.Log("[voidar] reset");
    }

    public int getTrackStatus() { return targets.Count == 0 ? 0 : seen == null ? 1 : 2; }

    // The camera's current image becomes a new target; its name is written into buff.
    public void addCurrentShapeImageTarget(ref int success, byte[] buff, int isTracking)
    {
        Texture2D frame = UnityStub.Host.CameraFrame;
        success = frame == null ? 0 : 1;
        if (frame == null) return;
        string name = "shape" + (++shapes);
        targets[name] = null;
        if (isTracking == 1) seen = name;
        byte[] b = Encoding.UTF8.GetBytes(name);
        System.Array.Copy(b, buff, System.Math.Min(b.Length, buff.Length));
    }

    // The host's input: the camera sees the target, or no longer does.
    internal static void SetFound(string name, bool found)
    {
        VoidAR ar = GetInstance();
        if (!ar.targets.ContainsKey(name)) { UnityStub.Host.Print("[host] no target " + name); return; }
        if (found) ar.seen = name; else if (ar.seen == name) ar.seen = null;
    }
}

public class VoidARMain : MonoBehaviour
{
    public bool tracking = true;

    void Start()
    {
        foreach (MonoBehaviour m in FindObjectsOfType<MonoBehaviour>().Where(m => m.GetType().Name == "Marker"))
            VoidAR.GetInstance().targets[m.gameObject.name] = m.gameObject;
    }

    void Update()
    {
        VoidAR ar = VoidAR.GetInstance();
        foreach (KeyValuePair<string, GameObject> t in ar.targets.ToList())
            if (t.Value != null) t.Value.SendMessage("UpdateState", ar.seen == t.Key, SendMessageOptions.DontRequireReceiver);
    }
}

// The SDK's Java video player (cn.voidar.engine.NativeVideoPlayer, made through AndroidJavaObject):
// no video is decoded; it keeps the state that its calls give and answers it to updateVideoTexture
// as VideoBehaviour's PlayerState reads it. A set video is taken as 1280x720.
internal class NativeVideoPlayer
{
    internal const string ClassName = "cn.voidar.engine.NativeVideoPlayer";
    internal const string Poll = "updateVideoTexture";
    const int NotReady = 0, Ready = 1, Playing = 2, Paused = 3;
    int state = NotReady;

    internal object Call(string method)
    {
        switch (method)
        {
            case "setVideoURL": state = Ready; break;
            case "play": if (state != NotReady) state = Playing; break;
            case "pause": if (state == Playing) state = Paused; break;
            // seekTo moves within the video, which keeps the state; onExit lets the video go
            case "seekTo": break;
            case "onExit": state = NotReady; break;
            case Poll: return state;
            case "getVideoWidth": return state == NotReady ? 0 : 1280;
            case "getVideoHeight": return state == NotReady ? 0 : 720;
        }
        return null;
    }
}
