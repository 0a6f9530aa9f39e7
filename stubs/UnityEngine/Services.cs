// Stand-in for the Unity engine: Time, Application, Debug, PlayerPrefs (kept in a file under the
// data folder), Screen, SystemInfo, the asset types (blank placeholders) and the Android bridge,
// which has no Java behind it: a Java class a plugin stand-in stands in for (a class of the Java
// class's last name, loaded with the game) gets its calls; any other class's calls do nothing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        // The clocks add up in doubles, so that days of game time still move on by the frame.
        public static double timeAsDouble { get; private set; }
        public static double realtimeSinceStartupAsDouble { get; private set; }
        public static float time { get { return (float)timeAsDouble; } }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get { return (float)realtimeSinceStartupAsDouble; } }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        /// <summary>
        /// Counts from the start of the game clock, unlike Unity, where it restarts at each scene
        /// load; SceneManager.LoadScene does not reset it.
        /// </summary>
        public static float timeSinceLevelLoad { get { return time; } }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            realtimeSinceStartupAsDouble += dt;
            deltaTime = dt * timeScale;
            timeAsDouble += deltaTime;
        }

        internal static void ResetClock()
        {
            timeAsDouble = realtimeSinceStartupAsDouble = 0d;
            deltaTime = unscaledDeltaTime = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16,
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum SystemLanguage { Chinese = 6, English = 10, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }

    public static class Application
    {
        private static string sPersistent;

        /// <summary>The host sets it to run the game as on another platform.</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static bool isEditor { get { return false; } }
        /// <summary>
        /// False even when platform is set to Android or IPhonePlayer, unlike Unity on those
        /// platforms.
        /// </summary>
        public static bool isMobilePlatform { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static string version { get; set; } = "1.0";
        public static string identifier { get; set; } = "game.client";
        public static string productName { get; set; } = "Game";
        public static int targetFrameRate { get; set; } = 30;
        public static bool runInBackground { get; set; }
        /// <summary>
        /// Fixed, unlike Unity, which reports the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.ChineseSimplified; } }
        /// <summary>
        /// Fixed: the network always counts as reachable.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        public static string temporaryCachePath { get { return Path.GetTempPath(); } }

        /// <summary>The data folder: PlayerPrefs live here. The host may set it.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (sPersistent == null)
                {
                    sPersistent = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                    if (string.IsNullOrEmpty(sPersistent)) sPersistent = Path.Combine(AppContext.BaseDirectory, "data");
                }
                return sPersistent;
            }
            set { sPersistent = value; }
        }

        public static event Action<string, string, LogType> logMessageReceived;

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }

        public static void Quit() { EngineLoop.Quit(); }

        /// <summary>
        /// Only logs the address; no browser opens, unlike Unity.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    /// <summary>Logs go to standard error, so the host's screen on standard output stays clean.</summary>
    public class Logger
    {
        public bool logEnabled { get; set; } = true;
    }

    public static class Debug
    {
        /// <summary>
        /// Unless GAME_LOG is set, only exceptions are printed, unlike Unity, which writes every
        /// message to its log; logMessageReceived still hears each message that logEnabled lets
        /// through.
        /// </summary>
        public static bool Quiet { get; set; } = Environment.GetEnvironmentVariable("GAME_LOG") == null;

        public static Logger unityLogger { get; } = new Logger();

        private static void Write(LogType type, object message)
        {
            if (!unityLogger.logEnabled && type != LogType.Exception) return;
            string text = message == null ? "Null" : message.ToString();
            Application.RaiseLog(text, string.Empty, type);
            if (!Quiet || type == LogType.Exception) Console.Error.WriteLine("[" + type + "] " + text);
        }

        public static void Log(object message) { Write(LogType.Log, message); }
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }

        public static void LogException(Exception exception)
        {
            // Unlike Unity, the exception is also kept in EngineLoop.Errors, and it is printed
            // even when Quiet is set or logEnabled is off.
            lock (EngineLoop.Errors) EngineLoop.Errors.Add(exception);
            Write(LogType.Exception, exception);
        }

        /// <summary>
        /// Logged as LogType.Error, where Unity logs a failed assertion as LogType.Assert.
        /// </summary>
        public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) LogError(message); }
    }

    /// <summary>Kept in memory and written to prefs.txt in the data folder on every change.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> sValues;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs.txt"); } }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (sValues == null)
                {
                    sValues = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0) sValues[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                        }
                    }
                }
                return sValues;
            }
        }

        private static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }

        private static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c);
                }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }

        private static void Set(string key, string value)
        {
            Values[key] = value;
            // Every change rewrites prefs.txt at once, unlike Unity, which writes prefs on Save or
            // when the application quits.
            Save();
        }

        public static void SetString(string key, string value) { Set(key, value ?? string.Empty); }
        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }

        public static string GetString(string key) { return GetString(key, string.Empty); }
        public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out string v) ? v : defaultValue; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;
        }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            return Values.TryGetValue(key, out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : defaultValue;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key)) Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> p in Values) sb.Append(Escape(p.Key)).Append('\t').Append(Escape(p.Value)).Append('\n');
            File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        /// <summary>
        /// Fixed at 160, unlike Unity, which reads the display.
        /// </summary>
        public static float dpi { get { return 160f; } }
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// The machine name stands in for a device identifier; deviceModel and systemMemorySize are
        /// fixed, unlike Unity, which reads the hardware.
        /// </summary>
        public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
        public static string deviceModel { get { return "PC"; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static int systemMemorySize { get { return 4096; } }
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; set; } = new Texture2D(1, 1);
        public Rect rect { get { return new Rect(0, 0, texture.width, texture.height); } }
    }

    public class TextAsset : Object
    {
        private readonly byte[] mBytes;

        public TextAsset() : this(new byte[0]) { }

        public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text)) { }

        internal TextAsset(byte[] bytes) { mBytes = bytes; }

        public string text { get { return Encoding.UTF8.GetString(mBytes); } }
        public byte[] bytes { get { return mBytes; } }
    }

    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        /// <summary>
        /// Shader values set here are dropped and cannot be read back.
        /// </summary>
        public void SetFloat(string name, float value) { }
        public void SetColor(string name, Color value) { }
    }

    public class Font : Object { }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public sealed class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        public Camera worldCamera { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;
    }

    public sealed class Camera : Behaviour
    {
        public static Camera main { get; set; }
        public float orthographicSize { get; set; } = 5f;
        /// <summary>
        /// Both conversions return the point unchanged, unlike Unity, which projects through the
        /// camera.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 p) { return p; }
        public Vector3 ScreenToWorldPoint(Vector3 p) { return p; }
    }

    /// <summary>The host presses a key for one frame (PressKey); nothing else is read.</summary>
    public static class Input
    {
        private static KeyCode sPressed;
        private static int sPressedFrame = -1;

        public static void PressKey(KeyCode key)
        {
            sPressed = key;
            sPressedFrame = Time.frameCount + 1;
        }

        public static bool GetKeyDown(KeyCode key) { return key == sPressed && Time.frameCount == sPressedFrame; }
        /// <summary>
        /// Held keys, mouse buttons and touches are never reported.
        /// </summary>
        public static bool GetKey(KeyCode key) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static int touchCount { get { return 0; } }
    }

    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32 }

    /// <summary>
    /// No Java here: objects are made, calls do nothing and return defaults, unless a plugin
    /// stand-in of the game's load context has a class of the Java class's last name; then the
    /// object is one of that class and calls go to its public methods.
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        private readonly object mStandIn;

        public AndroidJavaObject(string className, params object[] args)
        {
            ClassName = className;
            foreach (Assembly a in AssemblyLoadContext.GetLoadContext(typeof(AndroidJavaObject).Assembly).Assemblies)
            {
                Type t = a.GetType(className.Substring(className.LastIndexOf('.') + 1));
                if (t != null)
                {
                    mStandIn = Activator.CreateInstance(t, args);
                    break;
                }
            }
        }

        public string ClassName { get; }
        public void Call(string methodName, params object[] args) { Invoke(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { object r = Invoke(methodName, args); return r is T ? (T)r : default(T); }

        private object Invoke(string methodName, object[] args)
        {
            MethodInfo m = mStandIn == null ? null : mStandIn.GetType().GetMethod(methodName);
            return m == null ? null : m.Invoke(mStandIn, args);
        }

        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
        public T Get<T>(string fieldName) { return default(T); }
        public T GetStatic<T>(string fieldName) { return default(T); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public class AndroidJavaProxy
    {
        /// <summary>
        /// The interface name is ignored, unlike Unity, which builds a Java proxy for the
        /// interface.
        /// </summary>
        public AndroidJavaProxy(string javaInterface) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get { return SceneManager.ActiveName; } }
        public bool isLoaded { get { return true; } }
        /// <summary>
        /// Any Scene value reports the active scene's name and build index 0.
        /// </summary>
        public int buildIndex { get { return 0; } }

        public GameObject[] GetRootGameObjects() { return EngineLoop.Roots.ToArray(); }
    }

    public enum LoadSceneMode { Single, Additive }

    /// <summary>Engine scenes are not written: loading one only records its name.</summary>
    public static class SceneManager
    {
        internal static string ActiveName = "Main";

        public static Scene GetActiveScene() { return new Scene(); }

        public static void LoadScene(string sceneName) { ActiveName = sceneName; }

        public static void LoadScene(string sceneName, LoadSceneMode mode) { ActiveName = sceneName; }

        public static void LoadScene(int sceneBuildIndex) { ActiveName = sceneBuildIndex.ToString(); }

        public static AsyncOperation LoadSceneAsync(string sceneName) { ActiveName = sceneName; return new AsyncOperation(); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { ActiveName = sceneName; return new AsyncOperation(); }
    }
}
