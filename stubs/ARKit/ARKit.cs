// Stands in for Unity's ARKit plug-in (UnityEngine.XR.iOS) as the scripts use it: the session's
// plane anchors and its hit tests. A plane anchor comes from the host's `plane ID X Y Z [EXTENTX
// EXTENTZ]`, which raises ARAnchorAddedEvent (new id) or ARAnchorUpdatedEvent. Hit tests answer
// from the known horizontal planes, nearest the main camera first, the device taken to look
// straight down on each: a viewport point (x, y) lands at the plane's centre plus
// ((x-0.5)·extent.x, 0, (y-0.5)·extent.z). Matrices are in Unity's coordinates.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.XR.iOS
{
    public struct ARPoint { public double x, y; }

    public enum ARHitTestResultType : long
    {
        ARHitTestResultTypeHorizontalPlane = 2,
        ARHitTestResultTypeExistingPlane = 8,
        ARHitTestResultTypeExistingPlaneUsingExtent = 16
    }

    public struct ARHitTestResult { public Matrix4x4 worldTransform; }

    public class ARPlaneAnchor
    {
        public string identifier;
        public Matrix4x4 transform;
        public Vector3 center, extent;
    }

    public delegate void ARAnchorAdded(ARPlaneAnchor anchorData);
    public delegate void ARAnchorUpdated(ARPlaneAnchor anchorData);

    public class UnityARSessionNativeInterface
    {
        static readonly UnityARSessionNativeInterface session = new UnityARSessionNativeInterface();
        static readonly Dictionary<string, ARPlaneAnchor> planes = new Dictionary<string, ARPlaneAnchor>();
        public static event ARAnchorAdded ARAnchorAddedEvent;
        public static event ARAnchorUpdated ARAnchorUpdatedEvent;

        public static UnityARSessionNativeInterface GetARSessionNativeInterface() { return session; }

        // Feature points and vertical planes are never found.
        public List<ARHitTestResult> HitTest(ARPoint point, ARHitTestResultType types)
        {
            const ARHitTestResultType horizontal = ARHitTestResultType.ARHitTestResultTypeHorizontalPlane | ARHitTestResultType.ARHitTestResultTypeExistingPlane | ARHitTestResultType.ARHitTestResultTypeExistingPlaneUsingExtent;
            if ((types & horizontal) == 0) return new List<ARHitTestResult>();
            Vector3 eye = Camera.main == null ? Vector3.zero : Camera.main.transform.position;
            return planes.Values
                .Select(a => UnityARMatrixOps.GetPosition(a.transform) + a.center + new Vector3((float)(point.x - 0.5) * a.extent.x, 0, (float)(point.y - 0.5) * a.extent.z))
                .OrderBy(p => Vector3.Distance(eye, p))
                .Select(p => new ARHitTestResult { worldTransform = Matrix4x4.TRS(p, Quaternion.identity, Vector3.one) }).ToList();
        }

        // The host's `plane`: ARKit found a horizontal plane or grew one it knew.
        internal static void Plane(string id, Vector3 position, Vector3 extent)
        {
            ARPlaneAnchor a;
            bool known = planes.TryGetValue(id, out a);
            if (!known) planes[id] = a = new ARPlaneAnchor { identifier = id };
            a.transform = Matrix4x4.TRS(position, Quaternion.identity, Vector3.one);
            a.extent = extent;
            Delegate d = known ? (Delegate)ARAnchorUpdatedEvent : ARAnchorAddedEvent;
            if (d == null) return;
            foreach (Delegate h in d.GetInvocationList())
                try { h.DynamicInvoke(a); } catch (System.Reflection.TargetInvocationException e) { Runtime.Report(e.InnerException); }
        }
        internal static void Reset() { planes.Clear(); ARAnchorAddedEvent = null; ARAnchorUpdatedEvent = null; }
    }

    public static class UnityARMatrixOps
    {
        public static Vector3 GetPosition(Matrix4x4 m) { return new Vector3(m.m03, m.m13, m.m23); }
        public static Quaternion GetRotation(Matrix4x4 m) { return Quaternion.LookRotation(new Vector3(m.m02, m.m12, m.m22), new Vector3(m.m01, m.m11, m.m21)); }
    }
}
