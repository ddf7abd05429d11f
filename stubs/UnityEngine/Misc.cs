// Stand-ins for Unity's static services: Debug, Time, Application, PlayerPrefs, Screen, Input,
// Resources, GUI. What the device would give comes from UnityStub.Host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum LogType { Error, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) { UnityStub.Host.Write(LogType.Log, Text(message)); }
        public static void LogWarning(object message) { UnityStub.Host.Write(LogType.Warning, Text(message)); }
        public static void LogError(object message) { UnityStub.Host.Write(LogType.Error, Text(message)); }
        public static void LogException(Exception e) { UnityStub.Host.Write(LogType.Exception, e == null ? "null" : e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }
        static string Text(object m) { return m == null ? "Null" : m.ToString(); }
    }

    public static class Time
    {
        static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt; unscaledTime += dt;
            deltaTime = dt * timeScale; time += deltaTime;
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11
    }
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }
    public enum UserAuthorization { WebCam = 1 }

    public static class Application
    {
        public static RuntimePlatform platform { get { return UnityStub.Host.Platform; } }
        public static string persistentDataPath { get { return UnityStub.Host.DataPath; } }
        // Android's is a URL that WWW reads; a scene's `set UnityEngine.Application.streamingAssetsPath URL` points it at a server.
        internal static string streamingAssets;
        public static string streamingAssetsPath { get { return streamingAssets ?? Path.Combine(UnityStub.Host.DataPath, "StreamingAssets"); } private set { streamingAssets = value; } }
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Always reports reachability over a local network, whereas Unity reports the device's
        /// actual connection state, including NotReachable when there is none.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static void OpenURL(string url) { UnityStub.Host.Print("[openurl] " + url); }
        /// <summary>
        /// Only prints and sets a flag for the host, whereas Unity closes the running player.
        /// </summary>
        public static void Quit() { UnityStub.Host.Print("[quit]"); UnityStub.Host.QuitRequested = true; }
        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
        public static AsyncOperation LoadLevelAsync(int index) { return SceneManagement.SceneManager.LoadSceneAsync(index); }
        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode) { return new AsyncOperation(); }
        public static bool HasUserAuthorization(UserAuthorization mode) { return true; }
        public static event Action<string, string, LogType> logMessageReceived;
        /// <summary>
        /// The stack trace argument is always an empty string, whereas Unity passes the stack trace
        /// of the logged message.
        /// </summary>
        internal static void RaiseLog(string text, LogType type) { var h = logMessageReceived; if (h != null) h(text, "", type); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string FilePath { get { return Path.Combine(UnityStub.Host.DataPath, "PlayerPrefs.txt"); } }
        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int i = line.IndexOf('=');
                        if (i > 0) values[Uri.UnescapeDataString(line.Substring(0, i))] = Uri.UnescapeDataString(line.Substring(i + 1));
                    }
                return values;
            }
        }
        internal static void Reload() { values = null; }
        /// <summary>
        /// Writes the whole file on every call, whereas Unity keeps the change in memory until Save
        /// is called or the application quits.
        /// </summary>
        public static void SetString(string key, string value) { Values[key] = "s:" + (value ?? ""); Save(); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            string v; return Values.TryGetValue(key, out v) && v.StartsWith("s:") ? v.Substring(2) : defaultValue;
        }
        public static void Save()
        {
            Directory.CreateDirectory(UnityStub.Host.DataPath);
            File.WriteAllLines(FilePath, Values.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
        }
    }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }
    public enum DeviceOrientation { Unknown, Portrait, LandscapeLeft, LandscapeRight }

    public static class Screen
    {
        public static int width { get { return UnityStub.Host.ScreenWidth; } }
        public static int height { get { return UnityStub.Host.ScreenHeight; } }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
        public static int sleepTimeout { get; set; }
    }
    public static class SleepTimeout { public const int NeverSleep = -1; }

    public static class Resources
    {
        /// <summary>
        /// Asks the host for a GameObject, whereas Unity's untyped Load returns the asset at that
        /// path whatever its type.
        /// </summary>
        public static Object Load(string path) { return Load(path, typeof(GameObject)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type) { return UnityStub.Host.LoadResource(path, type); }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return "stub-device"; } }
        public static string deviceModel { get { return "stub"; } }
        public static string operatingSystem { get { return "Android OS"; } }
    }
}
