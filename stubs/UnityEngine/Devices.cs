// Stand-ins for devices: audio and video players keep their state only; Android's Java bridge
// prints each call ("[android] ...") and returns defaults, since the native side is not here
// (but for the AR SDK's video player, which keeps its state: stubs/VoidAR).
using System;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }
        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = (float)lengthSamples / Math.Max(frequency, 1) };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float time { get; set; }
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true once a clip is set and played, and time never advances; in Unity
        /// isPlaying turns false when the clip ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; time = 0; }
    }
    public class AudioListener : Behaviour { }

    public class AndroidJavaObject : IDisposable
    {
        internal readonly string className;
        // the Java side, where a stand-in holds one
        readonly NativeVideoPlayer player;
        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            UnityStub.Host.Print("[android] new " + className + Args(args));
            if (className == NativeVideoPlayer.ClassName) player = new NativeVideoPlayer();
        }
        internal static string Args(object[] args)
        {
            return "(" + string.Join(", ", (args ?? new object[0]).Select(a => a == null ? "null" : a is string ? "\"" + a + "\"" : a is AndroidJavaObject ? ((AndroidJavaObject)a).className : a.ToString())) + ")";
        }
        void Print(string kind, string method, object[] args) { UnityStub.Host.Print("[android] " + className + "." + method + Args(args)); }
        public void Call(string methodName, params object[] args) { Print("call", methodName, args); if (player != null) player.Call(methodName); }
        public T Call<T>(string methodName, params object[] args)
        {
            // the video player's state, read each frame, is answered without a line
            if (player == null || methodName != NativeVideoPlayer.Poll) Print("call", methodName, args);
            object answer = player == null ? null : player.Call(methodName);
            return answer == null ? Default<T>(methodName) : (T)answer;
        }
        public void CallStatic(string methodName, params object[] args) { Print("static", methodName, args); }
        public T GetStatic<T>(string fieldName) { return Default<T>(fieldName); }
        // An object-valued answer is another printing stand-in, so that chains of calls go on.
        static T Default<T>(string member)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(member);
            if (typeof(T) == typeof(string)) return (T)(object)"";
            return default(T);
        }
        /// <summary>
        /// Releases nothing, while Unity's Dispose frees the Java-side reference.
        /// </summary>
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput }
    public static class Handheld
    {
        public static void PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) { UnityStub.Host.Print("[device] movie " + path + " " + controlMode); }
    }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public string url { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isLooping { get; set; }
        public bool isPlaying { get; private set; }
        public bool isPrepared { get; private set; }
        public double time { get; set; }
        public event EventHandler prepareCompleted;
        public event EventHandler started;
        /// <summary>
        /// Preparation finishes at once, raising prepareCompleted inside Prepare, while Unity
        /// prepares in the background and raises it later.
        /// </summary>
        public void Prepare() { isPrepared = true; var h = prepareCompleted; if (h != null) h(this); }
        public void Play()
        {
            if (!isPrepared) Prepare();
            isPlaying = true;
            var h = started; if (h != null) h(this);
        }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; isPrepared = false; time = 0; }
    }
}

namespace UnityEngine.Audio
{
    // The namespace is only named in a using.
    class Audio { }
}
