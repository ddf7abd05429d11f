// Stand-ins for Unity's assets and renderers: Texture2D keeps real pixels (StbImageSharp and
// StbImageWriteSharp), sprites and materials keep their settings; nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }

    public static class GL { public static void InvalidateState() { } }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; }
        /// <summary>
        /// Wraps the instance ID as a pointer; unlike Unity's, it is no native graphics handle.
        /// </summary>
        public IntPtr GetNativeTexturePtr() { return new IntPtr(GetInstanceID()); }
    }

    public class Texture2D : Texture
    {
        Color32[] pixels;
        int w, h;
        public TextureFormat format { get; private set; }
        public override int width { get { return w; } set { } }
        public override int height { get { return h; } set { } }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            w = Math.Max(width, 0); h = Math.Max(height, 0); this.format = format;
            pixels = new Color32[w * h];
            for (int i = 0; i < pixels.Length; i++) pixels[i] = new Color32(205, 205, 205, 255);
        }

        internal override Object CloneAsset() { var t = (Texture2D)base.CloneAsset(); t.pixels = (Color32[])pixels.Clone(); return t; }

        /// <summary>
        /// In Unity this uploads pixel changes to the GPU; here it does nothing, and the pixel
        /// array is all there is.
        /// </summary>
        public void Apply() { }

        // Unity's rows run from the bottom up; image files run from the top down.
        public bool LoadImage(byte[] data) { return LoadImage(data, false); }
        /// <summary>
        /// markNonReadable is ignored and format stays as constructed, while Unity can drop the CPU
        /// copy and sets the format from the loaded image.
        /// </summary>
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            try
            {
                var img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
                w = img.Width; h = img.Height;
                pixels = new Color32[w * h];
                for (int y = 0; y < h; y++)
                    for (int x = 0; x < w; x++)
                    {
                        int s = ((h - 1 - y) * w + x) * 4;
                        pixels[y * w + x] = new Color32(img.Data[s], img.Data[s + 1], img.Data[s + 2], img.Data[s + 3]);
                    }
                return true;
            }
            catch (Exception)
            {
                // Unity shows a question-mark image of 8x8 when the data is no image.
                w = 8; h = 8; pixels = new Color32[64];
                return false;
            }
        }

        byte[] RawTopDown(bool flip)
        {
            var data = new byte[w * h * 4];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    Color32 c = pixels[(flip ? h - 1 - y : y) * w + x];
                    int d = (y * w + x) * 4;
                    data[d] = c.r; data[d + 1] = c.g; data[d + 2] = c.b; data[d + 3] = c.a;
                }
            return data;
        }
        public byte[] EncodeToPNG()
        {
            using (var ms = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WritePng(RawTopDown(true), w, h, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
                return ms.ToArray();
            }
        }
        public byte[] EncodeToJPG() { return EncodeToJPG(75); }
        public byte[] EncodeToJPG(int quality)
        {
            using (var ms = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WriteJpg(RawTopDown(true), w, h, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms, quality);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Coordinates are always clamped, whatever wrapMode says, while Unity repeats them on a
        /// Repeat texture: on a 4x4 texture, GetPixel(9, -2) reads (3, 0).
        /// </summary>
        public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, h - 1) * w + Mathf.Clamp(x, 0, w - 1)]; }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < w && y < h) pixels[y * w + x] = c; }
        public Color[] GetPixels(int x, int y, int bw, int bh)
        {
            var r = new Color[bw * bh];
            for (int j = 0; j < bh; j++) for (int i = 0; i < bw; i++) r[j * bw + i] = GetPixel(x + i, y + j);
            return r;
        }
        public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }
        public void SetPixels(int x, int y, int bw, int bh, Color[] colors)
        {
            for (int j = 0; j < bh; j++) for (int i = 0; i < bw; i++) SetPixel(x + i, y + j, colors[j * bw + i]);
        }
        public void SetPixels32(Color32[] colors)
        {
            if (colors.Length != pixels.Length) throw new ArgumentException("Array size must be at least width*height");
            pixels = (Color32[])colors.Clone();
        }
        public void ReadPixels(Rect source, int destX, int destY)
        {
            // No renderer: the screen reads as blank.
            for (int j = 0; j < (int)source.height; j++) for (int i = 0; i < (int)source.width; i++) SetPixel(destX + i, destY + j, Color.black);
        }
    }

    public class WebCamTexture : Texture
    {
        public WebCamTexture() { width = 640; height = 480; }
        /// <summary>
        /// Width and height are the requested size at once, while Unity reports 16 until the camera
        /// delivers frames.
        /// </summary>
        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight) { this.deviceName = deviceName; width = requestedWidth; height = requestedHeight; }
        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int fps) : this(deviceName, requestedWidth, requestedHeight) { }
        public string deviceName { get; set; }
        /// <summary>
        /// Each host camera is reported as back-facing, whatever it is, unlike Unity, which gives
        /// each device's real facing.
        /// </summary>
        public static WebCamDevice[] devices { get { return UnityStub.Host.Cameras.Select(n => new WebCamDevice { name = n, isFrontFacing = false }).ToArray(); } }
        public void Play() { }
        public void Stop() { }
        // A camera frame comes from the host (an image file); none gives a blank frame.
        public Color32[] GetPixels32()
        {
            Texture2D frame = UnityStub.Host.CameraFrame;
            if (frame != null) { width = frame.width; height = frame.height; return frame.GetPixels32(); }
            return new Color32[width * height];
        }
    }
    public struct WebCamDevice { public string name { get; set; } public bool isFrontFacing { get; set; } }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture == null ? "" : texture.name }; }
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 extents { get { return size / 2; } set { size = value * 2; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }
        public void Encapsulate(Bounds b) { Vector3 mn = Vector3.Min(min, b.min), mx = Vector3.Max(max, b.max); center = (mn + mx) / 2; size = mx - mn; }
        public bool Intersects(Bounds o) { return min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader, where Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }
        public Material(Material source) { shader = source.shader; name = source.name; foreach (var p in source.props) props[p.Key] = p.Value; }
        public Shader shader { get; set; }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public void SetColor(string n, Color c) { props[n] = c; }
        public void SetTexture(string n, Texture t) { props[n] = t; }
        public Texture GetTexture(string n) { object v; return props.TryGetValue(n, out v) ? v as Texture : null; }
        public void SetFloat(string n, float f) { props[n] = f; }
        public float GetFloat(string n) { object v; return props.TryGetValue(n, out v) && v is float ? (float)v : 0; }
        public void SetInt(string n, int i) { props[n] = (float)i; }
        public void SetTextureScale(string n, Vector2 v) { props[n + "_ST_scale"] = v; }
        public void EnableKeyword(string k) { }
        internal override Object CloneAsset() { return new Material(this); }
    }

    public class Renderer : Component
    {
        bool enabledValue = true;
        Material[] mats = { new Material((Shader)null) };
        public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
        public Material material { get { return mats.Length > 0 ? mats[0] : null; } set { mats = new[] { value }; } }
        /// <summary>
        /// A box of the transform's world scale around its position, not the mesh's extent as in
        /// Unity; Collider.bounds below works the same way.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }
    public class MeshRenderer : Renderer { }

    public class Collider : Component { public bool enabled { get; set; } = true; public bool isTrigger { get; set; } public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } } }
    public class BoxCollider : Collider { public Vector3 center { get; set; } public Vector3 size { get; set; } = Vector3.one; }
    public enum CollisionDetectionMode { Discrete, ContinuousDynamic }
    public enum RigidbodyConstraints { None = 0, FreezeRotation = 112, FreezeAll = 126 }
    /// <summary>
    /// Its settings are only stored: nothing is simulated, so bodies never fall or move.
    /// </summary>
    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public CollisionDetectionMode collisionDetectionMode { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        readonly List<Collider> touching = new List<Collider>();

        // Contacts, as boxes: a body's collider (a blank model has the one asked for) that comes to
        // overlap another object's collider sends OnCollisionEnter to the body's object once.
        internal static void Contacts(List<Component> live)
        {
            List<Collider> colliders = live.OfType<Collider>().Where(c => c.enabled && !c.isTrigger).ToList();
            foreach (Rigidbody body in live.OfType<Rigidbody>().ToList())
            {
                Collider own = body.GetComponent<Collider>();
                if (own == null) continue;
                foreach (Collider other in colliders.Where(c => !c.transform.IsChildOf(body.transform)))
                {
                    if (!own.bounds.Intersects(other.bounds)) body.touching.Remove(other);
                    else if (!body.touching.Contains(other)) { body.touching.Add(other); body.gameObject.SendMessage("OnCollisionEnter", new Collision(), SendMessageOptions.DontRequireReceiver); }
                }
            }
        }
    }
    /// <summary>
    /// Empty, while Unity's Collision carries the other collider, contact points and relative
    /// velocity.
    /// </summary>
    public class Collision { }
    public class TextMesh : Component { public string text { get; set; } = ""; }

    public class Camera : Behaviour
    {
        public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera")); } }
        public float fieldOfView { get; set; } = 60;
        public bool orthographic { get; set; }
        // No renderer: a point's screen position is its x and y, and a ray goes straight ahead.
        public Vector3 ScreenToWorldPoint(Vector3 p) { return p; }
        public Vector3 ViewportToWorldPoint(Vector3 p) { return new Vector3(p.x * Screen.width, p.y * Screen.height, p.z); }
        public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
        public Ray ScreenPointToRay(Vector3 p) { return new Ray(new Vector3(p.x, p.y, 0), Vector3.forward); }
    }
    public struct Matrix4x4
    {
        public float m00, m10, m20, m30, m01, m11, m21, m31, m02, m12, m22, m32, m03, m13, m23, m33;
        public float this[int row, int column]
        {
            get { return this[row + column * 4]; }
            set { this[row + column * 4] = value; }
        }
        public float this[int i]
        {
            get { switch (i) { case 0: return m00; case 1: return m10; case 2: return m20; case 3: return m30; case 4: return m01; case 5: return m11; case 6: return m21; case 7: return m31; case 8: return m02; case 9: return m12; case 10: return m22; case 11: return m32; case 12: return m03; case 13: return m13; case 14: return m23; default: return m33; } }
            set { switch (i) { case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break; case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break; case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break; case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; default: m33 = value; break; } }
        }
        public static Matrix4x4 identity { get { return new Matrix4x4 { m00 = 1, m11 = 1, m22 = 1, m33 = 1 }; } }
        public void SetRow(int r, Vector4 v) { this[r, 0] = v.x; this[r, 1] = v.y; this[r, 2] = v.z; this[r, 3] = v.w; }
        public void SetColumn(int c, Vector4 v) { this[0, c] = v.x; this[1, c] = v.y; this[2, c] = v.z; this[3, c] = v.w; }
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            Vector3 x = q * new Vector3(s.x, 0, 0), y = q * new Vector3(0, s.y, 0), z = q * new Vector3(0, 0, s.z);
            var m = identity;
            m.SetColumn(0, new Vector4(x.x, x.y, x.z, 0)); m.SetColumn(1, new Vector4(y.x, y.y, y.z, 0));
            m.SetColumn(2, new Vector4(z.x, z.y, z.z, 0)); m.SetColumn(3, new Vector4(pos.x, pos.y, pos.z, 1));
            return m;
        }
    }
    public static class Caching
    {
        /// <summary>
        /// Clears nothing and reports success, while Unity deletes its cached asset bundles.
        /// </summary>
        public static bool ClearCache() { return true; }
    }
    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float d) { return origin + direction * d; }
    }
    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public Vector3 point { get; set; }
        public float distance { get; set; }
    }
    public struct LayerMask
    {
        static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
        /// <summary>
        /// Only built-in layer names are known: a layer defined in the project gives -1 here,
        /// unlike Unity.
        /// </summary>
        public static int NameToLayer(string layerName) { return Array.IndexOf(builtIn, layerName); }
    }
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, float.PositiveInfinity); }
        /// <summary>
        /// The mask -1 includes the Ignore Raycast layer, which Unity's default raycast mask leaves
        /// out.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { return Raycast(ray, out hit, maxDistance, -1); }
        // The colliders in the scene answer: the nearest box collider of an active object on a layer
        // of the mask that the ray meets (slabs of the box in its object's space).
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default(RaycastHit);
            foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
            {
                if (!box.enabled || (layerMask & 1 << box.gameObject.layer) == 0) continue;
                Vector3 p = box.transform.InverseTransformPoint(ray.origin), o = p - box.center;
                Vector3 d = box.transform.InverseTransformPoint(ray.origin + ray.direction) - p;
                // near starts at 0, so a ray starting inside a box hits it at distance 0, while
                // Unity's raycasts miss colliders they start inside.
                float near = 0, far = maxDistance;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    float h = Mathf.Abs(box.size[i]) / 2;
                    if (d[i] == 0) { if (Mathf.Abs(o[i]) > h) far = -1; continue; }
                    float a = (-h - o[i]) / d[i], b = (h - o[i]) / d[i];
                    near = Mathf.Max(near, Mathf.Min(a, b));
                    far = Mathf.Min(far, Mathf.Max(a, b));
                }
                if (near > far || (hit.collider != null && near >= hit.distance)) continue;
                hit = new RaycastHit { collider = box, distance = near, point = ray.GetPoint(near) };
            }
            return hit.collider != null;
        }
    }

    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1;
    }
}
