// Stand-in for UnityEngine's Application, Time, Screen, Debug, Input/KeyCode and SystemInfo, fed by PlayerLoop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WP8Player = 20 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static void RegisterLogCallback(LogCallback handler) { logMessageReceived = handler; }
        internal static void RaiseLog(string condition, string stackTrace, LogType type) { logMessageReceived?.Invoke(condition, stackTrace, type); }

        internal static string persistentPath;
        public static string persistentDataPath
        {
            get
            {
                string p = persistentPath ?? Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Path.GetTempPath(), "unity-persistent-data");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static string temporaryCachePath { get { string p = Path.Combine(Path.GetTempPath(), "unity-cache"); Directory.CreateDirectory(p); return p; } }
        /// <summary>
        /// This is the program's base folder here; Unity points at the player's data folder.
        /// </summary>
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
        public static RuntimePlatform platform
        {
            get { return RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer : RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer; }
        }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isMobilePlatform { get { return false; } }
        public static string unityVersion { get { return "4.6.9f1"; } }
        public static string version { get { return "1.0"; } }
        public static bool runInBackground { get; set; } = true;
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Always reports a local network, where Unity reports the device's current link.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        public static string loadedLevelName { get; internal set; } = "";
        public static int loadedLevel { get; internal set; } = -1;
        public static int levelCount { get { return PlayerLoop.sceneOrder.Count; } }
        /// <summary>
        /// Always false here, where Unity reports true while a level is loading.
        /// </summary>
        public static bool isLoadingLevel { get { return false; } }

        public static AsyncOperation LoadLevelAsync(string levelName) { return PlayerLoop.QueueLoad(levelName, false); }
        public static AsyncOperation LoadLevelAsync(int index) { return PlayerLoop.QueueLoad(SceneName(index), false); }
        public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { return PlayerLoop.QueueLoad(levelName, true); }
        public static void LoadLevel(string name) { PlayerLoop.QueueLoad(name, false); }
        public static void LoadLevel(int index) { PlayerLoop.QueueLoad(SceneName(index), false); }
        public static void LoadLevelAdditive(string name) { PlayerLoop.QueueLoad(name, true); }
        static string SceneName(int i) { return i >= 0 && i < PlayerLoop.sceneOrder.Count ? PlayerLoop.sceneOrder[i] : "#" + i; }

        public static void Quit() { PlayerLoop.QuitNow(); }
        /// <summary>
        /// Only logs the address; Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

        // Writes a blank PNG of the screen size (nothing is rendered); a relative name goes under persistentDataPath, as on a phone.
        public static void CaptureScreenshot(string filename) { CaptureScreenshot(filename, 1); }
        /// <summary>
        /// superSize is ignored here; Unity scales the image by it.
        /// </summary>
        public static void CaptureScreenshot(string filename, int superSize)
        {
            string path = Path.IsPathRooted(filename) ? filename : Path.Combine(persistentDataPath, filename);
            File.WriteAllBytes(path, Png.Encode(Screen.width, Screen.height, null));
        }

        internal static void ResetState()
        {
            loadedLevelName = "";
            loadedLevel = -1;
            targetFrameRate = -1;
        }
    }

    public static class Time
    {
        static float mTime, mDelta, mUnscaledTime, mUnscaledDelta;
        internal static float levelStart;
        public static float time { get { return mTime; } }
        public static float deltaTime { get { return mDelta; } }
        /// <summary>
        /// Equal to deltaTime here; Unity smooths it over recent frames.
        /// </summary>
        public static float smoothDeltaTime { get { return mDelta; } }
        public static float unscaledTime { get { return mUnscaledTime; } }
        public static float unscaledDeltaTime { get { return mUnscaledDelta; } }
        /// <summary>
        /// Follows the stepped unscaled time, not the real clock as in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get { return mUnscaledTime; } }
        public static float timeSinceLevelLoad { get { return mTime - levelStart; } }
        public static float fixedTime { get { return mTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 0.333f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get { return PlayerLoop.frame; } }

        internal static void Advance(float step)
        {
            mUnscaledDelta = step;
            mUnscaledTime += step;
            // maximumDeltaTime does not cap the step here as Unity caps deltaTime, so a step of 1
            // s at timeScale 1 gives a deltaTime of 1.
            mDelta = step * timeScale;
            mTime += mDelta;
        }
        internal static void Reset() { mTime = mDelta = mUnscaledTime = mUnscaledDelta = levelStart = 0f; timeScale = 1f; }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
    }

    public static class Screen
    {
        static int mWidth = 1280, mHeight = 720;
        public static int width { get { return mWidth; } }
        public static int height { get { return mHeight; } }
        public static float dpi { get { return 160f; } }
        public static bool fullScreen { get; set; }
        public static int sleepTimeout { get; set; }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static Resolution currentResolution { get { return new Resolution { width = mWidth, height = mHeight, refreshRate = 60 }; } }
        public static Resolution[] resolutions { get { return new[] { currentResolution }; } }
        public static void SetResolution(int w, int h, bool full) { mWidth = w; mHeight = h; fullScreen = full; }
        internal static void Reset() { mWidth = 1280; mHeight = 720; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return "standin-" + Environment.MachineName.GetHashCode().ToString("x8"); } }
        public static string deviceModel { get { return "PC"; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return true; } }
        public static bool developerConsoleVisible { get; set; }

        static void Write(LogType type, object message)
        {
            string s = message == null ? "Null" : message.ToString();
            // Log handlers always get an empty stack trace here, where Unity passes one.
            Application.RaiseLog(s, "", type);
            if (PlayerLoop.Quiet && (type == LogType.Log || type == LogType.Warning)) return;
            string prefix = type == LogType.Log ? "" : type == LogType.Warning ? "Warning: " : type == LogType.Assert ? "Assert: " : type == LogType.Exception ? "Exception: " : "Error: ";
            Console.Out.WriteLine(prefix + s);
        }

        public static void Log(object message) { Write(LogType.Log, message); }
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
        public static void LogException(Exception exception, Object context) { LogException(exception); }
        public static void LogException(Exception exception)
        {
            PlayerLoop.ExceptionCount++;
            PlayerLoop.LastException = exception;
            Write(LogType.Exception, exception);
        }
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void Break() { }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9, KeypadEnter = 271,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6, Menu = 319
    }

    // Keys come from PlayerLoop.PressKey: GetKeyDown/GetKey during the next frame, GetKeyUp the frame after.
    public static class Input
    {
        static HashSet<KeyCode> pending = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        internal static void Press(KeyCode k) { pending.Add(k); }
        internal static void BeginFrame() { up = down; down = pending; pending = new HashSet<KeyCode>(); }
        internal static void Reset() { pending.Clear(); down.Clear(); up.Clear(); }

        /// <summary>
        /// A key is never held past one frame here, so GetKey and GetKeyDown agree; in Unity GetKey
        /// stays true for as long as the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        /// <summary>
        /// Names are matched to KeyCode member names ignoring case, and an unknown name gives
        /// false; Unity uses its own key names such as "left shift" and throws on an unknown one.
        /// </summary>
        public static bool GetKey(string name) { return Enum.TryParse(name, true, out KeyCode k) && GetKey(k); }
        public static bool GetKeyDown(string name) { return Enum.TryParse(name, true, out KeyCode k) && GetKeyDown(k); }
        public static bool GetKeyUp(string name) { return Enum.TryParse(name, true, out KeyCode k) && GetKeyUp(k); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        public static bool anyKey { get { return down.Count > 0; } }
        public static bool anyKeyDown { get { return down.Count > 0; } }
        /// <summary>
        /// Pointer, touch, accelerometer, axis and button input are absent here: each gives zero,
        /// an empty string or false.
        /// </summary>
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static int touchCount { get { return 0; } }
        public static bool multiTouchEnabled { get; set; }
        public static string inputString { get { return ""; } }
        public static Vector3 acceleration { get { return Vector3.zero; } }
        public static float GetAxis(string axisName) { return 0f; }
        public static bool GetButton(string buttonName) { return false; }
        public static bool GetButtonDown(string buttonName) { return false; }
        public static bool GetButtonUp(string buttonName) { return false; }
    }
}
