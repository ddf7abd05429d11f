// Stand-ins for Unity's Input (keys, mouse, touches, gyro) and the immediate-mode GUI.
// Keys, touches and GUI button presses are handed in by UnityStub.Host for one frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Home = 278, End = 279, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2
    }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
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
        public enum Status { Visible, Done, Canceled, LostFocus }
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
        public static bool GetKeyDown(string name) { return down.Contains(Parse(name)); }
        public static bool GetKey(KeyCode key) { return down.Contains(key); }
        public static bool GetKey(string name) { return down.Contains(Parse(name)); }
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static bool GetKeyUp(string name) { return false; }
        public static bool GetMouseButtonDown(int b) { return down.Contains(KeyCode.Mouse0 + b); }
        public static bool GetMouseButton(int b) { return down.Contains(KeyCode.Mouse0 + b); }
        public static bool GetMouseButtonUp(int b) { return down.Contains(KeyCode.Mouse0 + b); }
        public static bool GetButtonDown(string name) { return false; }
        // as on a phone: the mouse axes follow the first finger (pixels times Unity's default sensitivity 0.1)
        public static float GetAxis(string name) { return current.Length == 0 ? 0 : name == "Mouse X" ? current[0].deltaPosition.x * 0.1f : name == "Mouse Y" ? current[0].deltaPosition.y * 0.1f : 0; }
        public static bool anyKeyDown { get { return down.Count > 0; } }
        public static bool anyKey { get { return down.Count > 0; } }
        public static Vector3 mousePosition { get { return mouse; } }
        public static int touchCount { get { return current.Length; } }
        public static Touch GetTouch(int i) { return current[i]; }
        public static Touch[] touches { get { return current.ToArray(); } }
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool touchSupported { get { return true; } }
        public static Gyroscope gyro { get; } = new Gyroscope();
        public static Vector3 acceleration { get; set; }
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
    public class GUIStyle
    {
        public int fontSize { get; set; }
        public GUIStyle() { }
        public GUIStyle(GUIStyle other) { }
    }
    public class GUIContent { public string text; public GUIContent(string t) { text = t; } }
    public class GUISkin { public GUIStyle button = new GUIStyle(), label = new GUIStyle(), box = new GUIStyle(), textField = new GUIStyle(); }

    public static class GUI
    {
        internal static string pendingPress;
        static string press;
        internal static readonly List<string> drawn = new List<string>();
        public static GUISkin skin { get; set; } = new GUISkin();
        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        internal static void BeginFrame() { press = pendingPress; pendingPress = null; drawn.Clear(); }
        internal static void EndFrame() { }
        internal static bool Pressed(string text)
        {
            drawn.Add(text);
            if (press != null && press == text) { press = null; return true; }
            return false;
        }
        public static bool Button(Rect r, string text) { return Pressed(text); }
        public static bool Button(Rect r, string text, GUIStyle style) { return Pressed(text); }
        public static bool Button(Rect r, Texture image) { return Pressed(image == null ? "" : image.name); }
        public static void Label(Rect r, string text) { drawn.Add(text); }
        public static void Label(Rect r, string text, GUIStyle style) { drawn.Add(text); }
        public static void Label(Rect r, Texture image) { }
        public static void Box(Rect r, string text) { drawn.Add(text); }
        public static void DrawTexture(Rect r, Texture image) { }
        public static string TextField(Rect r, string text) { return text; }
        public static string TextArea(Rect r, string text) { return text; }
        public static bool Toggle(Rect r, bool value, string text) { return Pressed(text) ? !value : value; }
    }

    public static class GUILayout
    {
        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Pressed(text); }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Pressed(text); }
        public static void Label(string text, params GUILayoutOption[] options) { GUI.drawn.Add(text); }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.drawn.Add(text); }
        public static void Box(string text, params GUILayoutOption[] options) { GUI.drawn.Add(text); }
        public static string TextField(string text, params GUILayoutOption[] options) { return text; }
        public static void Space(float pixels) { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginArea(Rect r) { }
        public static void EndArea() { }
        public static Vector2 BeginScrollView(Vector2 pos, params GUILayoutOption[] options) { return pos; }
        public static void EndScrollView() { }
        public static void FlexibleSpace() { }
        public static GUILayoutOption Width(float w) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float h) { return new GUILayoutOption(); }
        public static GUILayoutOption ExpandWidth(bool e) { return new GUILayoutOption(); }
    }
}
