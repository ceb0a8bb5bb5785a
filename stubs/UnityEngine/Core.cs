// Stand-in for the Unity engine: Time (driven by the host's frames), Application, Debug, Screen,
// SystemInfo, and small enums and types the game names.
using System;
using System.IO;

namespace UnityEngine
{
    public static partial class Time
    {
        static float scaledTime, unscaled, delta, unscaledDelta;
        static int frames;

        public static float time { get { return scaledTime; } }
        public static float deltaTime { get { return delta; } }
        public static float unscaledTime { get { return unscaled; } }
        public static float unscaledDeltaTime { get { return unscaledDelta; } }
        /// <summary>
        /// This value advances only when the host calls Advance, so it is the summed frame time.
        /// Unity reports real elapsed time instead.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaled; } }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get { return frames; } }

        internal static void ResetClock()
        {
            scaledTime = unscaled = delta = unscaledDelta = 0f;
            frames = 0;
            timeScale = 1f;
        }

        internal static void Advance(float dt)
        {
            frames++;
            unscaledDelta = dt;
            unscaled += dt;
            delta = dt * timeScale;
            scaledTime += delta;
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public static partial class Application
    {
        static string dataDir;

        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// This stub always reports LinuxPlayer, whatever the machine; Unity reports the platform
        /// that is actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static string version { get { return Environment.GetEnvironmentVariable("SANDBOX_APP_VERSION") ?? "1.0.0"; } }
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>Where saves and PlayerPrefs go: $SANDBOX_DATA_DIR, else ./userdata.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataDir == null)
                {
                    string d = Environment.GetEnvironmentVariable("SANDBOX_DATA_DIR");
                    if (string.IsNullOrEmpty(d)) d = Path.Combine(Directory.GetCurrentDirectory(), "userdata");
                    dataDir = Path.GetFullPath(d);
                }
                Directory.CreateDirectory(dataDir);
                return dataDir;
            }
            set { dataDir = value; }
        }

        public static void Quit() { EngineHost.QuitRequested = true; }
        /// <summary>
        /// The exit code is dropped here; Unity hands it to the process when it quits.
        /// </summary>
        public static void Quit(int exitCode) { Quit(); }
        /// <summary>
        /// This stub only logs the address, where Unity opens it with the system's handler.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
    }

    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    sealed class ConsoleLogger : ILogger
    {
        public bool logEnabled { get; set; } = true;
    }

    public static class Debug
    {
        static readonly ConsoleLogger logger = new ConsoleLogger();

        public static ILogger unityLogger { get { return logger; } }

        static void Write(string kind, object message)
        {
            if (logger.logEnabled) Console.Error.WriteLine("[" + kind + "] " + message);
        }

        public static void Log(object message) { Write("log", message); }
        public static void Log(object message, Object context) { Write("log", message); }
        public static void LogError(object message) { Write("error", message); }
        public static void LogError(object message, Object context) { Write("error", message); }
        public static void Assert(bool condition) { if (!condition) Write("assert", "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write("assert", message); }
    }

    public static class Screen
    {
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "Linux host"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }

        /// <summary>A stable id for this machine's data folder, kept beside the PlayerPrefs.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string f = Path.Combine(Application.persistentDataPath, "device-id");
                if (!File.Exists(f)) File.WriteAllText(f, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(f).Trim();
            }
        }
    }

    public struct LayerMask
    {
        int mask;
        public int value { get { return mask; } set { mask = value; } }
        public static implicit operator int(LayerMask m) { return m.mask; }
        public static implicit operator LayerMask(int i) { LayerMask m = new LayerMask(); m.mask = i; return m; }

        // Unity's built-in layers, then the user layers (from 8) that the game's code names.
        static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Dialog", "BuildingMenu" };

        /// <summary>The layer's number; -1 for a name that is no layer, as in Unity.</summary>
        public static int NameToLayer(string layerName)
        {
            return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(builtIn, layerName);
        }
    }
}
