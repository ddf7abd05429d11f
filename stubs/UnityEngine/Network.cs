// Stand-ins for WWW, WWWForm and UnityWebRequest: real HTTP (GET, and POST with form fields)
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
        public long status;
        public byte[] body = new byte[0];
        public string error;
        public Dictionary<string, string> headers = new Dictionary<string, string>();
    }

    internal static class Http
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

        internal static Task<HttpResult> Send(string url, HttpContent content, Dictionary<string, string> headers)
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
                        if (File.Exists(uri.LocalPath)) { r.body = File.ReadAllBytes(uri.LocalPath); r.status = 200; }
                        else r.error = "Cannot open file " + uri.LocalPath;
                        return r;
                    }
                    var req = new HttpRequestMessage(content == null ? HttpMethod.Get : HttpMethod.Post, uri) { Content = content };
                    if (headers != null) foreach (var h in headers) req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    using (HttpResponseMessage resp = await client.SendAsync(req))
                    {
                        r.status = (long)resp.StatusCode;
                        r.body = await resp.Content.ReadAsByteArrayAsync();
                        foreach (var h in resp.Headers.Concat(resp.Content.Headers)) r.headers[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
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
        public Dictionary<string, string> headers { get { return new Dictionary<string, string>(); } }
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, "file.dat", "application/octet-stream"); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, "application/octet-stream"); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) { files.Add(Tuple.Create(fieldName, contents, fileName, mimeType)); }
        public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)))); } }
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
        public WWW(string url) : this(url, (HttpContent)null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.Content(), null) { }
        public WWW(string url, byte[] postData) : this(url, postData == null ? null : new ByteArrayContent(postData), null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, postData == null ? null : new ByteArrayContent(postData), headers) { }
        WWW(string url, HttpContent content, Dictionary<string, string> headers) { this.url = url; task = Http.Send(url, content, headers); }

        public override bool keepWaiting { get { return !isDone; } }
        public bool isDone { get { return task.IsCompleted; } }
        public float progress { get { return isDone ? 1 : 0.5f; } }
        public float uploadProgress { get { return isDone ? 1 : 0.5f; } }
        int bytesDownloadedCount { get { return isDone ? task.Result.body.Length : 0; } }
        public int bytesDownloaded { get { return bytesDownloadedCount; } }
        HttpResult Result { get { task.Wait(); return task.Result; } }
        public string error { get { return Result.error; } }
        public byte[] bytes { get { return Result.body; } }
        public string text { get { return DecodeText(Result.body); } }
        public Dictionary<string, string> responseHeaders { get { return isDone ? Result.headers : new Dictionary<string, string>(); } }
        public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(Result.body); return t; } }
        public Texture2D textureNonReadable { get { return texture; } }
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
        public AudioClip GetAudioClip() { return AudioClip.Create(url, 1, 1, 44100, false); }
        public AudioClip GetAudioClip(bool threeD) { return GetAudioClip(); }
        public AudioClip GetAudioClip(bool threeD, bool stream) { return GetAudioClip(); }
        public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(Result.body); }
        public void Dispose() { }
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? "").Replace("%20", "+"); }
        public static string UnEscapeURL(string s) { return Uri.UnescapeDataString((s ?? "").Replace("+", " ")); }
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url); }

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
        public bool isStreamedSceneAssetBundle { get { return false; } }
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
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) { return new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) }; }
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) { return new AssetBundleCreateRequest { assetBundle = LoadFromMemory(binary) }; }
        [Obsolete] public static AssetBundleCreateRequest CreateFromMemory(byte[] binary) { return LoadFromMemoryAsync(binary); }
        [Obsolete] public static AssetBundle CreateFromMemoryImmediate(byte[] binary) { return LoadFromMemory(binary); }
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
        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object { return new AssetBundleRequest { asset = LoadAsset<T>(name) }; }
        public AssetBundleRequest LoadAssetAsync(string name, Type type) { return new AssetBundleRequest { asset = LoadAsset(name, type) }; }
        public Object[] LoadAllAssets() { return new[] { LoadAsset(name) }; }
        public T[] LoadAllAssets<T>() where T : Object { return new[] { LoadAsset<T>(name) }; }
        public string[] GetAllAssetNames() { return new[] { name }; }
        public void Unload(bool unloadAllLoadedObjects) { loadedBundles.Remove(this); destroyed = true; }
        public static void UnloadAllAssetBundles(bool unloadAllObjects) { foreach (AssetBundle b in loadedBundles.ToList()) b.Unload(unloadAllObjects); }
    }
    public class AssetBundleCreateRequest : AsyncOperation { public AssetBundle assetBundle { get; internal set; } }
    public class AssetBundleRequest : AsyncOperation { public Object asset { get; internal set; } public Object[] allAssets { get { return new[] { asset }; } } }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal HttpResult result;
        public byte[] data { get { return result == null ? null : result.body; } }
        public string text { get { return result == null ? null : WWW.DecodeText(result.body); } }
        public bool isDone { get { return result != null; } }
        public void Dispose() { }
    }
    public sealed class DownloadHandlerBuffer : DownloadHandler { }
    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        public DownloadHandlerTexture() { }
        public DownloadHandlerTexture(bool readable) { }
        public Texture2D texture { get { var t = new Texture2D(2, 2); if (data != null) t.LoadImage(data); return t; } }
        public static Texture2D GetContent(UnityWebRequest www) { return ((DownloadHandlerTexture)www.downloadHandler).texture; }
    }
    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        public DownloadHandlerAssetBundle(string url, uint crc) { }
        public DownloadHandlerAssetBundle(string url, uint version, uint crc) { }
        public AssetBundle assetBundle { get { return data == null || result.error != null ? null : AssetBundle.LoadFromMemory(data); } }
        public static AssetBundle GetContent(UnityWebRequest www) { return ((DownloadHandlerAssetBundle)www.downloadHandler).assetBundle; }
    }
    public sealed class DownloadHandlerFile : DownloadHandler
    {
        internal string path;
        public DownloadHandlerFile(string path) { this.path = path; }
        public bool removeFileOnAbort { get; set; }
    }
    public class UploadHandler : IDisposable { internal byte[] bytes; public byte[] data { get { return bytes; } } public string contentType { get; set; } public void Dispose() { } }
    public sealed class UploadHandlerRaw : UploadHandler { public UploadHandlerRaw(byte[] data) { bytes = data; } }

    public class UnityWebRequestAsyncOperation : AsyncOperation { public UnityWebRequest webRequest { get; internal set; } }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";
        Task<HttpResult> task;
        HttpContent content;
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        public string url { get; set; }
        public string method { get; set; } = "GET";
        public int timeout { get; set; }
        public bool chunkedTransfer { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        { this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler; }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET", new DownloadHandlerBuffer(), null); }
        public static UnityWebRequest Post(string uri, WWWForm form) { var r = new UnityWebRequest(uri, "POST", new DownloadHandlerBuffer(), null); r.content = form.Content(); return r; }
        public static UnityWebRequest Post(string uri, string postData)
        {
            var r = new UnityWebRequest(uri, "POST", new DownloadHandlerBuffer(), null);
            r.content = new StringContent(postData ?? "", Encoding.UTF8, "application/x-www-form-urlencoded");
            return r;
        }
        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            var r = new UnityWebRequest(uri, "POST", new DownloadHandlerBuffer(), null);
            r.content = new FormUrlEncodedContent(formFields);
            return r;
        }
        [Obsolete] public static UnityWebRequest GetTexture(string uri) { return UnityWebRequestTexture.GetTexture(uri); }
        [Obsolete] public static UnityWebRequest GetAssetBundle(string uri) { return UnityWebRequestAssetBundle.GetAssetBundle(uri); }
        [Obsolete] public static UnityWebRequest GetAssetBundle(string uri, uint crc) { return UnityWebRequestAssetBundle.GetAssetBundle(uri); }
        public static string EscapeURL(string s) { return WWW.EscapeURL(s); }
        public static string UnEscapeURL(string s) { return WWW.UnEscapeURL(s); }

        public void SetRequestHeader(string name, string value) { headers[name] = value; }
        public string GetResponseHeader(string name) { string v; return isDone && task.Result.headers.TryGetValue(name.ToUpperInvariant(), out v) ? v : null; }
        public Dictionary<string, string> GetResponseHeaders() { return isDone ? task.Result.headers : null; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            HttpContent body = content;
            if (body == null && uploadHandler != null && uploadHandler.data != null)
            {
                body = new ByteArrayContent(uploadHandler.data);
                body.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType ?? "application/octet-stream");
            }
            if (body == null && method == "POST") body = new ByteArrayContent(new byte[0]);
            task = Http.Send(url, body, headers);
            if (downloadHandler == null) downloadHandler = new DownloadHandlerBuffer();
            DownloadHandler handler = downloadHandler;
            task.ContinueWith(t =>
            {
                handler.result = t.Result;
                var file = handler as DownloadHandlerFile;
                if (file != null && t.Result.error == null) File.WriteAllBytes(file.path, t.Result.body);
            }).Wait(0);
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            op.doneCheck = () => isDone;
            return op;
        }
        [Obsolete] public UnityWebRequestAsyncOperation Send() { return SendWebRequest(); }
        public void Abort() { }
        public bool isDone { get { return task != null && task.IsCompleted && downloadHandler.result != null; } }
        public float downloadProgress { get { return isDone ? 1 : 0; } }
        public float uploadProgress { get { return isDone ? 1 : 0; } }
        public ulong downloadedBytes { get { return isDone ? (ulong)task.Result.body.Length : 0; } }
        public long responseCode { get { return isDone ? task.Result.status : -1; } }
        public string error { get { return isDone ? task.Result.error : null; } }
        public bool isNetworkError { get { return isDone && task.Result.status == 0 && task.Result.error != null; } }
        public bool isHttpError { get { return isDone && task.Result.status >= 400; } }
        public void Dispose() { }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) { return new UnityWebRequest(uri, "GET", new DownloadHandlerTexture(), null); }
        public static UnityWebRequest GetTexture(string uri, bool nonReadable) { return GetTexture(uri); }
    }
    public static class UnityWebRequestAssetBundle
    {
        public static UnityWebRequest GetAssetBundle(string uri) { return new UnityWebRequest(uri, "GET", new DownloadHandlerAssetBundle(uri, 0), null); }
        public static UnityWebRequest GetAssetBundle(string uri, uint crc) { return GetAssetBundle(uri); }
        public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc) { return GetAssetBundle(uri); }
    }
}
