// Stand-ins for WWW and WWWForm: real HTTP (GET, and POST with form fields)
// through HttpClient; file:// addresses read the file. AssetBundle: a bundle file stands for
// itself and its assets are blank placeholders named as asked for (a model also has a renderer);
// a download that failed (an error, a 404 among them) gives no bundle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    internal class HttpResult
    {
        public byte[] body = new byte[0];
        public string error;
    }

    internal static class Http
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

        internal static Task<HttpResult> Send(string url, HttpContent content)
        {
            return Task.Run(async () =>
            {
                var r = new HttpResult();
                try
                {
                    // Unity reads file: addresses with any number of slashes before the path
                    var uri = new Uri(System.Text.RegularExpressions.Regex.Replace(url, "^file:/+", "file:///", System.Text.RegularExpressions.RegexOptions.IgnoreCase));
                    if (uri.IsFile)
                    {
                        if (File.Exists(uri.LocalPath)) r.body = File.ReadAllBytes(uri.LocalPath);
                        else r.error = "Cannot open file " + uri.LocalPath;
                        return r;
                    }
                    var req = new HttpRequestMessage(content == null ? HttpMethod.Get : HttpMethod.Post, uri) { Content = content };
                    using (HttpResponseMessage resp = await client.SendAsync(req))
                    {
                        r.body = await resp.Content.ReadAsByteArrayAsync();
                        if (!resp.IsSuccessStatusCode) r.error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                    }
                }
                catch (Exception e)
                {
                    r.error = e is UriFormatException ? "<url> malformed" : "Cannot connect to destination host";
                }
                return r;
            });
        }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        internal readonly List<Tuple<string, byte[], string, string>> files = new List<Tuple<string, byte[], string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, "file.dat", "application/octet-stream"); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) { files.Add(Tuple.Create(fieldName, contents, fileName, mimeType)); }
        internal HttpContent Content()
        {
            if (files.Count == 0) return new FormUrlEncodedContent(fields);
            var m = new MultipartFormDataContent();
            foreach (var f in fields) m.Add(new StringContent(f.Value), f.Key);
            foreach (var f in files) m.Add(new ByteArrayContent(f.Item2), f.Item1, f.Item3);
            return m;
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly Task<HttpResult> task;
        public string url { get; private set; }
        public WWW(string url) : this(url, (HttpContent)null) { }
        public WWW(string url, WWWForm form) : this(url, form.Content()) { }
        WWW(string url, HttpContent content) { this.url = url; task = Http.Send(url, content); }

        public override bool keepWaiting { get { return !isDone; } }
        public bool isDone { get { return task.IsCompleted; } }
        /// <summary>
        /// Reports a fixed 0.5 until the request finishes, whereas Unity reports the fraction
        /// actually downloaded; bytesDownloaded likewise stays 0 until then.
        /// </summary>
        public float progress { get { return isDone ? 1 : 0.5f; } }
        int bytesDownloadedCount { get { return isDone ? task.Result.body.Length : 0; } }
        public int bytesDownloaded { get { return bytesDownloadedCount; } }
        HttpResult Result { get { task.Wait(); return task.Result; } }
        public string error { get { return Result.error; } }
        public byte[] bytes { get { return Result.body; } }
        public string text { get { return DecodeText(Result.body); } }
        public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(Result.body); return t; } }
        AssetBundle bundle;
        // One bundle a download, named after the file it came from; a failed download gives none.
        public AssetBundle assetBundle
        {
            get
            {
                if (bundle == null && Result.error == null && (bundle = AssetBundle.LoadFromMemory(Result.body)) != null) bundle.name = Path.GetFileName(url.Split('?')[0]);
                return bundle;
            }
        }
        /// <summary>
        /// Makes a one-sample silent clip named after the URL and ignores the downloaded bytes,
        /// whereas Unity decodes the downloaded audio.
        /// </summary>
        public AudioClip GetAudioClip() { return AudioClip.Create(url, 1, 1, 44100, false); }
        /// <summary>
        /// Does nothing, whereas Unity's Dispose aborts an unfinished download and frees its data.
        /// </summary>
        public void Dispose() { }

        internal static string DecodeText(byte[] body)
        {
            if (body.Length >= 3 && body[0] == 0xEF && body[1] == 0xBB && body[2] == 0xBF) return Encoding.UTF8.GetString(body, 3, body.Length - 3);
            return Encoding.UTF8.GetString(body);
        }
    }

    public class AssetBundle : Object
    {
        internal byte[] data;
        internal static readonly List<AssetBundle> loadedBundles = new List<AssetBundle>();
        public Object mainAsset { get { return LoadAsset(Path.GetFileNameWithoutExtension(name)); } }
        static AssetBundle Open(byte[] data, string name)
        {
            if (data == null || data.Length == 0) { Debug.LogError("Failed to decompress data for the AssetBundle"); return null; }
            var b = new AssetBundle { data = data, name = name };
            loadedBundles.Add(b);
            return b;
        }
        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
            return Open(File.ReadAllBytes(path), Path.GetFileNameWithoutExtension(path));
        }
        public static AssetBundle LoadFromMemory(byte[] binary) { return Open(binary, "bundle"); }
        /// <summary>
        /// Loads the bundle before returning, whereas Unity loads it in the background and the
        /// request completes later; LoadFromMemoryAsync below works the same way.
        /// </summary>
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) { return new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) }; }
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) { return new AssetBundleCreateRequest { assetBundle = LoadFromMemory(binary) }; }
        // Asked for without a type, an asset is what it was built as: the engine type that the
        // bundle file names (a material bundle "Material"), a model where it names none.
        public Object LoadAsset(string name)
        {
            string[] words = WWW.DecodeText(data).Split();
            Type type = typeof(Object).Assembly.GetTypes().FirstOrDefault(t => t.Namespace == "UnityEngine" && typeof(Object).IsAssignableFrom(t) && words.Contains(t.Name));
            return LoadAsset(name, type ?? typeof(GameObject));
        }
        public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
        public Object LoadAsset(string name, Type type)
        {
            if (destroyed) return null;
            Object asset = UnityStub.Host.Placeholder(name, type);
            // a model: a blank object that renders, in a material named after it
            if (asset is GameObject) ((GameObject)asset).AddComponent<MeshRenderer>().material.name = name;
            return asset;
        }
        public AssetBundleRequest LoadAssetAsync(string name) { return new AssetBundleRequest { asset = LoadAsset(name) }; }
        /// <summary>
        /// The argument is ignored, so assets already taken from the bundle stay alive, whereas
        /// Unity destroys them when it is true.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { loadedBundles.Remove(this); destroyed = true; }
    }
    public class AssetBundleCreateRequest : AsyncOperation { public AssetBundle assetBundle { get; internal set; } }
    public class AssetBundleRequest : AsyncOperation { public Object asset { get; internal set; } }
}

namespace UnityEngine.Networking
{
    // The namespace is only named in a using.
    class Networking { }
}
