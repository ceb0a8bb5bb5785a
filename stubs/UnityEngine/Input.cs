// Stand-in for the Unity engine's input (mouse, keys, gyroscope), the immediate-mode GUI
// (GUI, GUISkin, GUIStyle: OnGUI is never called here, so they draw nothing), the
// clipboard (GUIUtility.systemCopyBuffer), and the Android bridge (AndroidJavaObject/Class: there is
// no Java here, so a call only logs).

namespace UnityEngine
{
    public enum KeyCode { UpArrow = 273, DownArrow = 274 }

    /// <summary>The device's gyroscope: this machine has none, so it reports rest.</summary>
    public sealed class Gyroscope
    {
        internal Gyroscope() { }
        public bool enabled { get; set; }
        public Quaternion attitude { get { return Quaternion.identity; } }
        public Vector3 rotationRate { get { return Vector3.zero; } }
    }

    /// <summary>
    /// Input on this machine: the host's clicks go to NGUI (UICamera.Click), so no mouse button or
    /// key is ever down here.
    /// </summary>
    public static class Input
    {
        static readonly Gyroscope gyroscope = new Gyroscope();

        public static Gyroscope gyro { get { return gyroscope; } }
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
        public static bool GetKeyDown(KeyCode key) { return false; }
    }

    // --- immediate-mode GUI ---
    public class GUIStyle
    {
        public int fontSize { get; set; }
    }

    public sealed class GUISkin : ScriptableObject
    {
        public GUIStyle label { get; set; } = new GUIStyle();
        public GUIStyle button { get; set; } = new GUIStyle();
    }

    /// <summary>Drawing happens only inside OnGUI, which this engine never calls: nothing is drawn or clicked.</summary>
    public static class GUI
    {
        static GUISkin currentSkin;

        public static GUISkin skin
        {
            get { if (currentSkin == null) currentSkin = new GUISkin(); return currentSkin; }
        }

        public static bool Button(Rect position, string text) { return false; }
        public static void Label(Rect position, string text) { }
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
    }

    /// <summary>A Java object: there is no Java virtual machine here, so calls do nothing and log.</summary>
    public class AndroidJavaObject
    {
        readonly string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        void Log(string method)
        {
            Debug.Log("AndroidJavaObject " + className + "." + method + ": no Java on this platform");
        }

        public void Call(string methodName, params object[] args) { Log(methodName); }
        public void CallStatic(string methodName, params object[] args) { Log(methodName); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    /// <summary>A C# object that Java would call back; nothing calls it here.</summary>
    public class AndroidJavaProxy
    {
        public AndroidJavaProxy(string javaInterface) { }
    }
}
