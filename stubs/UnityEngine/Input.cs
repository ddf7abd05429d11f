// Stand-ins for Unity's Input (keys, mouse, touches, gyro) and the immediate-mode GUI.
// Keys, touches and GUI button presses are handed in by UnityStub.Host for one frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48,
        A = 97
    }
    public enum TouchPhase { Began, Moved, Ended }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        public Quaternion attitude { get; set; } = Quaternion.identity;
        public Vector3 rotationRate { get; set; }
        public Vector3 rotationRateUnbiased { get; set; }
        public Vector3 gravity { get; set; } = new Vector3(0, -1, 0);
        public Vector3 userAcceleration { get; set; }
        public float updateInterval { get; set; }
    }

    // The on-screen keyboard: the host's `keyboard TEXT` types TEXT into the open one and presses Done.
    public class TouchScreenKeyboard
    {
        public enum Status { Visible, Done, Canceled }
        static TouchScreenKeyboard open;
        public static bool hideInput { get; set; }
        public string text { get; set; }
        public bool active { get; set; }
        public Status status { get; private set; }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure = false, bool alert = false, string textPlaceholder = "")
        {
            return open = new TouchScreenKeyboard { text = text, active = true };
        }
        internal static void Type(string text)
        {
            if (open == null || !open.active) { UnityStub.Host.Print("[host] keyboard: no keyboard is open"); return; }
            open.text = text; open.status = Status.Done; open.active = false;
        }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> pendingDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static readonly List<Touch> pendingTouches = new List<Touch>();
        static Touch[] current = new Touch[0];
        internal static Vector3 mouse;

        internal static void BeginFrame()
        {
            down.Clear(); down.UnionWith(pendingDown); pendingDown.Clear();
            current = pendingTouches.ToArray(); pendingTouches.Clear();
        }
        internal static void EndFrame() { }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        /// <summary>
        /// A name the parser cannot map gives KeyCode.None, so the result is false; Unity throws an
        /// ArgumentException for an unknown key name.
        /// </summary>
        public static bool GetKeyDown(string name) { return down.Contains(Parse(name)); }
        /// <summary>
        /// This is true only in the frame the key was handed in, as GetKeyDown is, while Unity's
        /// GetKey stays true every frame the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) { return down.Contains(key); }
        // as on a phone: the mouse axes follow the first finger (pixels times Unity's default sensitivity 0.1)
        public static float GetAxis(string name) { return current.Length == 0 ? 0 : name == "Mouse X" ? current[0].deltaPosition.x * 0.1f : name == "Mouse Y" ? current[0].deltaPosition.y * 0.1f : 0; }
        public static Vector3 mousePosition { get { return mouse; } }
        public static int touchCount { get { return current.Length; } }
        public static Touch GetTouch(int i) { return current[i]; }
        public static Touch[] touches { get { return current.ToArray(); } }
        public static Gyroscope gyro { get; } = new Gyroscope();
        public static DeviceOrientation deviceOrientation { get; set; } = DeviceOrientation.Portrait;

        internal static KeyCode Parse(string name)
        {
            name = name.Trim();
            if (name.Length == 1 && char.IsLetter(name[0])) return KeyCode.A + (char.ToLowerInvariant(name[0]) - 'a');
            if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
            if (name.Equals("enter", StringComparison.OrdinalIgnoreCase)) return KeyCode.Return;
            if (name.Equals("escape", StringComparison.OrdinalIgnoreCase) || name == "back") return KeyCode.Escape;
            KeyCode k;
            return Enum.TryParse(name.Replace(" ", ""), true, out k) ? k : KeyCode.None;
        }
    }

    public sealed class GUILayoutOption { }

    public static class GUI
    {
        internal static string pendingPress;
        static string press;
        internal static readonly List<string> drawn = new List<string>();
        internal static void BeginFrame() { press = pendingPress; pendingPress = null; drawn.Clear(); }
        internal static void EndFrame() { }
        internal static bool Pressed(string text)
        {
            drawn.Add(text);
            // A press matches a button by its label rather than its rect and is used up on the
            // first match, so when two buttons in one frame share a label, only the first one
            // drawn returns true.
            if (press != null && press == text) { press = null; return true; }
            return false;
        }
        public static bool Button(Rect r, string text) { return Pressed(text); }
    }

    public static class GUILayout
    {
        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Pressed(text); }
    }
}
