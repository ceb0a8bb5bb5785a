// Stand-in for the Unity engine's input (mouse, touches, keys, gyroscope), the immediate-mode GUI
// (GUI, GUISkin, GUIStyle: OnGUI is never called here, so they draw nothing), the
// clipboard (GUIUtility.systemCopyBuffer), and the Android bridge (AndroidJavaObject/Class: there is
// no Java here, so a call only logs).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127, KeypadEnter = 271, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>The device's gyroscope: this machine has none, so it reports rest unless told otherwise.</summary>
    public sealed class Gyroscope
    {
        internal Gyroscope() { }
        public bool enabled { get; set; }
        public Quaternion attitude { get; set; } = Quaternion.identity;
        public Vector3 rotationRate { get; set; }
        public Vector3 rotationRateUnbiased { get { return rotationRate; } }
        public Vector3 gravity { get; set; } = new Vector3(0f, 0f, -1f);
        public Vector3 userAcceleration { get; set; }
        public float updateInterval { get; set; } = 0.1f;
    }

    /// <summary>
    /// Input as the host gives it: the host (or a test) sets the mouse, touches and keys through the
    /// Set... methods before a frame; "Down" and "Up" hold during the next frame only.
    /// </summary>
    public static class Input
    {
        static readonly Gyroscope gyroscope = new Gyroscope();
        static Vector3 mouse;
        static readonly Dictionary<int, bool> buttons = new Dictionary<int, bool>();
        static readonly Dictionary<int, int> buttonEdge = new Dictionary<int, int>();
        static readonly Dictionary<KeyCode, bool> keys = new Dictionary<KeyCode, bool>();
        static readonly Dictionary<KeyCode, int> keyEdge = new Dictionary<KeyCode, int>();
        static readonly List<Touch> touchList = new List<Touch>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Gyroscope gyro { get { return gyroscope; } }
        public static Vector3 acceleration { get; set; } = new Vector3(0f, 0f, -1f);
        public static Vector3 mousePosition { get { return mouse; } }
        public static Vector2 mouseScrollDelta { get; set; }
        public static bool mousePresent { get { return true; } }
        public static bool touchSupported { get { return false; } }
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool simulateMouseWithTouches { get; set; } = true;
        public static bool imeIsSelected { get { return false; } }
        public static string inputString { get; set; } = "";
        public static string compositionString { get { return ""; } }
        public static IMECompositionMode imeCompositionMode { get; set; }
        public static Vector2 compositionCursorPos { get; set; }
        public static int touchCount { get { return touchList.Count; } }
        public static Touch[] touches { get { return touchList.ToArray(); } }
        public static Touch GetTouch(int index) { return touchList[index]; }

        public static bool anyKey
        {
            get
            {
                foreach (bool b in keys.Values) if (b) return true;
                foreach (bool b in buttons.Values) if (b) return true;
                return false;
            }
        }

        public static bool anyKeyDown
        {
            get
            {
                foreach (KeyValuePair<KeyCode, int> kv in keyEdge) if (kv.Value == Time.frameCount && GetKey(kv.Key)) return true;
                foreach (KeyValuePair<int, int> kv in buttonEdge) if (kv.Value == Time.frameCount && GetMouseButton(kv.Key)) return true;
                return false;
            }
        }

        // --- what the host feeds in ---
        /// <summary>Whether the host has given any mouse input yet (until then no mouse messages are sent).</summary>
        internal static bool mouseUsed;

        public static void SetMousePosition(Vector3 position) { mouse = position; mouseUsed = true; }

        public static void SetMouseButton(int button, bool down)
        {
            mouseUsed = true;
            if (GetMouseButton(button) != down) buttonEdge[button] = Time.frameCount + 1;
            buttons[button] = down;
        }

        public static void SetKey(KeyCode key, bool down)
        {
            if (GetKey(key) != down) keyEdge[key] = Time.frameCount + 1;
            keys[key] = down;
        }

        public static void SetTouches(params Touch[] current)
        {
            touchList.Clear();
            touchList.AddRange(current);
        }

        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

        /// <summary>Lets every button and key go and clears touches (the host calls it between sessions).</summary>
        public static void ResetInputAxes()
        {
            buttons.Clear(); buttonEdge.Clear(); keys.Clear(); keyEdge.Clear(); touchList.Clear(); axes.Clear();
        }

        // --- what scripts read ---
        public static bool GetMouseButton(int button) { bool b; return buttons.TryGetValue(button, out b) && b; }

        public static bool GetMouseButtonDown(int button)
        {
            int f;
            return GetMouseButton(button) && buttonEdge.TryGetValue(button, out f) && f == Time.frameCount;
        }

        public static bool GetMouseButtonUp(int button)
        {
            int f;
            return !GetMouseButton(button) && buttonEdge.TryGetValue(button, out f) && f == Time.frameCount;
        }

        public static bool GetKey(KeyCode key) { bool b; return keys.TryGetValue(key, out b) && b; }

        public static bool GetKeyDown(KeyCode key)
        {
            int f;
            return GetKey(key) && keyEdge.TryGetValue(key, out f) && f == Time.frameCount;
        }

        public static bool GetKeyUp(KeyCode key)
        {
            int f;
            return !GetKey(key) && keyEdge.TryGetValue(key, out f) && f == Time.frameCount;
        }

        public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }
        public static bool GetKeyUp(string name) { return GetKeyUp(KeyFromName(name)); }

        static KeyCode KeyFromName(string name)
        {
            string n = (name ?? "").Replace(" ", "");
            if (n.Length == 1 && char.IsLetter(n[0])) return (KeyCode)char.ToLowerInvariant(n[0]);
            if (n.Length == 1 && char.IsDigit(n[0])) return (KeyCode)n[0];
            switch (n.ToLowerInvariant())
            {
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "enter": case "return": return KeyCode.Return;
                case "escape": return KeyCode.Escape;
                case "space": return KeyCode.Space;
                case "backspace": return KeyCode.Backspace;
                case "tab": return KeyCode.Tab;
            }
            KeyCode k;
            return Enum.TryParse(n, true, out k) ? k : KeyCode.None;
        }

        public static bool GetButton(string buttonName) { return GetAxisRaw(buttonName) != 0f; }
        public static bool GetButtonDown(string buttonName) { return false; }
        public static bool GetButtonUp(string buttonName) { return false; }
        public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }
        public static float GetAxisRaw(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }
    }

    public enum IMECompositionMode { Auto = 0, On = 1, Off = 2 }

    // --- immediate-mode GUI ---
    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }
    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }

    public class GUIStyle
    {
        public GUIStyle() { }
        public GUIStyle(GUIStyle other) { fontSize = other.fontSize; alignment = other.alignment; fontStyle = other.fontStyle; wordWrap = other.wordWrap; }
        public int fontSize { get; set; }
        public TextAnchor alignment { get; set; }
        public FontStyle fontStyle { get; set; }
        public bool wordWrap { get; set; }
        public Font font { get; set; }
    }

    public sealed class GUISkin : ScriptableObject
    {
        public GUIStyle label { get; set; } = new GUIStyle();
        public GUIStyle button { get; set; } = new GUIStyle();
        public GUIStyle box { get; set; } = new GUIStyle();
        public GUIStyle textField { get; set; } = new GUIStyle();
        public Font font { get; set; }
    }

    /// <summary>Drawing happens only inside OnGUI, which this engine never calls: nothing is drawn or clicked.</summary>
    public static class GUI
    {
        static GUISkin currentSkin;

        public static GUISkin skin
        {
            get { if (currentSkin == null) currentSkin = new GUISkin(); return currentSkin; }
            set { currentSkin = value; }
        }

        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static int depth { get; set; }

        public static bool Button(Rect position, string text) { return false; }
        public static bool Button(Rect position, string text, GUIStyle style) { return false; }
        public static bool Button(Rect position, Texture image) { return false; }
        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static void Box(Rect position, string text) { }
        public static void DrawTexture(Rect position, Texture image) { }
        public static string TextField(Rect position, string text) { return text; }
        public static bool Toggle(Rect position, bool value, string text) { return value; }
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return value; }
    }

    public static class GUIUtility
    {
        static string clipboard = "";

        /// <summary>The clipboard: it keeps what was copied for this process.</summary>
        public static string systemCopyBuffer
        {
            get { return clipboard; }
            set { clipboard = value ?? ""; }
        }

        public static int hotControl { get; set; }
        public static int keyboardControl { get; set; }
    }

    /// <summary>A Java object: there is no Java virtual machine here, so calls do nothing and log.</summary>
    public class AndroidJavaObject : IDisposable
    {
        readonly string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        protected void Log(string method)
        {
            Debug.Log("AndroidJavaObject " + className + "." + method + ": no Java on this platform");
        }

        public void Call(string methodName, params object[] args) { Log(methodName); }
        public T Call<T>(string methodName, params object[] args) { Log(methodName); return default(T); }
        public void CallStatic(string methodName, params object[] args) { Log(methodName); }
        public T CallStatic<T>(string methodName, params object[] args) { Log(methodName); return default(T); }
        public T Get<T>(string fieldName) { Log(fieldName); return default(T); }
        public T GetStatic<T>(string fieldName) { Log(fieldName); return default(T); }
        public void Set<T>(string fieldName, T value) { Log(fieldName); }
        public void SetStatic<T>(string fieldName, T value) { Log(fieldName); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    /// <summary>A C# object that Java would call back; nothing calls it here.</summary>
    public class AndroidJavaProxy
    {
        public readonly string javaInterfaceName;
        public AndroidJavaProxy(string javaInterface) { javaInterfaceName = javaInterface; }
    }
}
