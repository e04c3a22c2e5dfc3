// Stand-in for the Unity engine (UnityEngine): not the engine's code; written from what the game's scripts call.
// Time, Debug and its logger, PlayerPrefs, Application, Resources, TextAsset, ScriptableObject and scenes.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Time
    {
        private static readonly Stopwatch s_Clock = Stopwatch.StartNew();
        private static float s_LevelLoadTime;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// smoothDeltaTime gives the raw deltaTime in this stub, with no smoothing over recent
        /// frames, unlike Unity.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup { get { return (float)s_Clock.Elapsed.TotalSeconds; } }
        public static float timeSinceLevelLoad { get { return time - s_LevelLoadTime; } }

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
        internal static void LevelLoaded() { s_LevelLoadTime = time; }
        internal static void Reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = 0f; frameCount = 0; timeScale = 1f; s_LevelLoadTime = 0f; }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public interface ILogHandler
    {
        void LogFormat(LogType logType, Object context, string format, params object[] args);
        void LogException(Exception exception, Object context);
    }

    public interface ILogger : ILogHandler
    {
        ILogHandler logHandler { get; set; }
        bool logEnabled { get; set; }
        LogType filterLogType { get; set; }
        bool IsLogTypeAllowed(LogType logType);
        void Log(LogType logType, object message);
        void Log(LogType logType, object message, Object context);
        void Log(LogType logType, string tag, object message);
        void Log(LogType logType, string tag, object message, Object context);
        void Log(object message);
        void Log(string tag, object message);
        void Log(string tag, object message, Object context);
        void LogWarning(string tag, object message);
        void LogWarning(string tag, object message, Object context);
        void LogError(string tag, object message);
        void LogError(string tag, object message, Object context);
        void LogFormat(LogType logType, string format, params object[] args);
        void LogException(Exception exception);
    }

    /// <summary>Writes log lines to standard output, errors and exceptions to standard error.</summary>
    internal sealed class ConsoleLogHandler : ILogHandler
    {
        public void LogFormat(LogType logType, Object context, string format, params object[] args)
        {
            string text = args == null || args.Length == 0 ? format : string.Format(format, args);
            TextWriter w = logType == LogType.Log || logType == LogType.Warning ? Console.Out : Console.Error;
            w.WriteLine(logType == LogType.Log ? text : logType + ": " + text);
        }
        public void LogException(Exception exception, Object context) { Console.Error.WriteLine("Exception: " + exception); }
    }

    public class Logger : ILogger
    {
        public Logger(ILogHandler logHandler) { this.logHandler = logHandler; }
        public ILogHandler logHandler { get; set; }
        public bool logEnabled { get; set; } = true;
        public LogType filterLogType { get; set; } = LogType.Log;
        public bool IsLogTypeAllowed(LogType logType)
        {
            if (!logEnabled) return false;
            if (logType == LogType.Exception) return true;
            if (filterLogType == LogType.Exception) return false;
            return logType <= filterLogType;
        }
        private static string Text(object message) { return message == null ? "Null" : message.ToString(); }
        private void Write(LogType type, string tag, object message, Object context)
        {
            if (IsLogTypeAllowed(type)) logHandler.LogFormat(type, context, "{0}", tag == null ? Text(message) : tag + ": " + Text(message));
        }
        public void Log(LogType logType, object message) { Write(logType, null, message, null); }
        public void Log(LogType logType, object message, Object context) { Write(logType, null, message, context); }
        public void Log(LogType logType, string tag, object message) { Write(logType, tag, message, null); }
        public void Log(LogType logType, string tag, object message, Object context) { Write(logType, tag, message, context); }
        public void Log(object message) { Write(LogType.Log, null, message, null); }
        public void Log(string tag, object message) { Write(LogType.Log, tag, message, null); }
        public void Log(string tag, object message, Object context) { Write(LogType.Log, tag, message, context); }
        public void LogWarning(string tag, object message) { Write(LogType.Warning, tag, message, null); }
        public void LogWarning(string tag, object message, Object context) { Write(LogType.Warning, tag, message, context); }
        public void LogError(string tag, object message) { Write(LogType.Error, tag, message, null); }
        public void LogError(string tag, object message, Object context) { Write(LogType.Error, tag, message, context); }
        public void LogFormat(LogType logType, string format, params object[] args) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, null, format, args); }
        public void LogFormat(LogType logType, Object context, string format, params object[] args) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, context, format, args); }
        public void LogException(Exception exception) { LogException(exception, null); }
        public void LogException(Exception exception, Object context) { if (logEnabled) logHandler.LogException(exception, context); }
    }

    public static partial class Debug
    {
        private static readonly Logger s_Logger = new Logger(new ConsoleLogHandler());
        public static ILogger unityLogger { get { return s_Logger; } }
        public static ILogger logger { get { return s_Logger; } }
        public static bool developerConsoleVisible { get; set; }
        /// <summary>
        /// isDebugBuild is always true in this stub, whereas Unity gives true only in the editor
        /// and in development builds.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }

        public static void Log(object message) { s_Logger.Log(LogType.Log, message); }
        public static void Log(object message, Object context) { s_Logger.Log(LogType.Log, message, context); }
        public static void LogFormat(string format, params object[] args) { s_Logger.LogFormat(LogType.Log, format, args); }
        public static void LogFormat(Object context, string format, params object[] args) { s_Logger.LogFormat(LogType.Log, context, format, args); }
        public static void LogWarning(object message) { s_Logger.Log(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { s_Logger.Log(LogType.Warning, message, context); }
        public static void LogWarningFormat(string format, params object[] args) { s_Logger.LogFormat(LogType.Warning, format, args); }
        public static void LogWarningFormat(Object context, string format, params object[] args) { s_Logger.LogFormat(LogType.Warning, context, format, args); }
        public static void LogError(object message) { s_Logger.Log(LogType.Error, message); }
        public static void LogError(object message, Object context) { s_Logger.Log(LogType.Error, message, context); }
        public static void LogErrorFormat(string format, params object[] args) { s_Logger.LogFormat(LogType.Error, format, args); }
        public static void LogErrorFormat(Object context, string format, params object[] args) { s_Logger.LogFormat(LogType.Error, context, format, args); }
        public static void LogException(Exception exception) { s_Logger.LogException(exception, null); }
        public static void LogException(Exception exception, Object context) { s_Logger.LogException(exception, context); }
        public static void LogAssertion(object message) { s_Logger.Log(LogType.Assert, message); }
        public static void LogAssertion(object message, Object context) { s_Logger.Log(LogType.Assert, message, context); }
        public static void LogAssertionFormat(string format, params object[] args) { s_Logger.LogFormat(LogType.Assert, format, args); }
        public static void LogAssertionFormat(Object context, string format, params object[] args) { s_Logger.LogFormat(LogType.Assert, context, format, args); }
        public static void Assert(bool condition) { if (!condition) s_Logger.Log(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) s_Logger.Log(LogType.Assert, message); }
        public static void Assert(bool condition, object message, Object context) { if (!condition) s_Logger.Log(LogType.Assert, message, context); }
        public static void Assert(bool condition, Object context) { if (!condition) s_Logger.Log(LogType.Assert, (object)"Assertion failed", context); }
        public static void AssertFormat(bool condition, string format, params object[] args) { if (!condition) s_Logger.LogFormat(LogType.Assert, format, args); }
        public static void AssertFormat(bool condition, Object context, string format, params object[] args) { if (!condition) s_Logger.LogFormat(LogType.Assert, context, format, args); }
        /// <summary>
        /// DrawLine and DrawRay have empty bodies in this stub, so nothing is drawn, unlike Unity,
        /// which shows these lines in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
        /// <summary>
        /// Break and DebugBreak do nothing in this stub, whereas Unity's Break pauses the editor.
        /// </summary>
        public static void Break() { }
        public static void DebugBreak() { }
        public static void ClearDeveloperConsole() { }
    }

    /// <summary>Key/value settings kept in a JSON file in the data folder that the start chooses.</summary>
    public static partial class PlayerPrefs
    {
        private static Dictionary<string, string> s_Values;
        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }
        private static Dictionary<string, string> Values
        {
            get
            {
                if (s_Values == null)
                    s_Values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                return s_Values;
            }
        }
        internal static void Reload() { s_Values = null; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void DeleteAll() { Values.Clear(); }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out string v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(System.Globalization.CultureInfo.InvariantCulture); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out string v) && int.TryParse(v, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out int i) ? i : defaultValue; }
        public static void SetFloat(string key, float value) { Values[key] = value.ToString("R", System.Globalization.CultureInfo.InvariantCulture); }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Values.TryGetValue(key, out string v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float f) ? f : defaultValue; }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }

    public static partial class Application
    {
        private static string s_DataPath;
        /// <summary>The data folder; the start chooses it (default: a folder under the system's temp folder).</summary>
        public static string persistentDataPath
        {
            get { return s_DataPath ?? (s_DataPath = Path.Combine(Path.GetTempPath(), "game-data")); }
            // persistentDataPath can be set in this stub; in Unity it is read-only.
            set { s_DataPath = value; PlayerPrefs.Reload(); Directory.CreateDirectory(value); }
        }
        public static string temporaryCachePath { get { return Path.Combine(persistentDataPath, "cache"); } }
        public static string dataPath { get; set; } = AppContext.BaseDirectory;
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get; set; } = true;
        public static bool isWebPlayer { get { return false; } }
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static string version { get; set; } = "1.0.0";
        public static string productName { get; set; } = "Game";
        public static string companyName { get; set; } = "";
        public static string identifier { get; set; } = "";
        public static string bundleIdentifier { get { return identifier; } }
        public static string unityVersion { get { return "stand-in"; } }
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        /// <summary>
        /// internetReachability is a settable value that starts as NotReachable in this stub,
        /// whereas Unity reports the device's actual network state.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.NotReachable;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static string loadedLevelName { get { return SceneManager.GetActiveScene().name; } }
        public static int loadedLevel { get { return SceneManager.GetActiveScene().buildIndex; } }
        public static readonly List<string> OpenedUrls = new List<string>();
        /// <summary>
        /// OpenURL only appends the URL to OpenedUrls and opens nothing, unlike Unity, which hands
        /// it to the system.
        /// </summary>
        public static void OpenURL(string url) { OpenedUrls.Add(url); }
        public static void Quit()
        {
            EngineLoop.SendApplicationQuit();
            EngineLoop.QuitRequested = true;
        }
        public static void LoadLevel(string name) { SceneManager.LoadScene(name); }
        public static void LoadLevel(int index) { SceneManager.LoadScene(index); }
        public static AsyncOperation LoadLevelAsync(string name) { return SceneManager.LoadSceneAsync(name); }
        public static AsyncOperation LoadLevelAsync(int index) { return SceneManager.LoadSceneAsync(index); }
        public static AsyncOperation LoadLevelAdditiveAsync(string name) { return SceneManager.LoadSceneAsync(name, LoadSceneMode.Additive); }
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        /// <summary>
        /// Debug's logger here writes through ConsoleLogHandler to the console and does not raise
        /// this event, unlike Unity, where each Debug log message raises it.
        /// </summary>
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string condition, string stackTrace, LogType type) { logMessageReceived?.Invoke(condition, stackTrace, type); }
    }

    /// <summary>Told before the engine serializes the object and after it has filled it from serialized data (on load and on Instantiate).</summary>
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    public partial class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            Messages.InvokePlain(so, "Awake");
            Messages.InvokePlain(so, "OnEnable");
            return so;
        }
    }

    public partial class TextAsset : Object
    {
        private readonly byte[] m_Bytes;
        public TextAsset() : this(new byte[0]) { }
        public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text ?? "")) { }
        public TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
        public byte[] bytes { get { return m_Bytes; } }
        public override string ToString() { return text; }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    /// <summary>
    /// Assets by path: objects the start registers in code, else files of a folder the start names
    /// (any file as a TextAsset, whatever its extension).
    /// </summary>
    public static partial class Resources
    {
        private static readonly Dictionary<string, Object> s_Registered = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        public static string Folder { get; set; }

        public static void Register(string path, Object asset) { s_Registered[Normalize(path)] = asset; }
        public static void Unregister(string path) { s_Registered.Remove(Normalize(path)); }
        private static string Normalize(string path) { return path.Replace('\\', '/').Trim('/'); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            string key = Normalize(path);
            if (s_Registered.TryGetValue(key, out Object found) && found && systemTypeInstance.IsInstanceOfType(found)) return found;
            if (found is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
            string file = Folder == null || !systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) ? null : FindFile(key);
            if (file != null) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
            if (Missing == null) return null;
            // A blank is kept per path and type: a booth's prefab and its preview share one path.
            string blankKey = key + "|" + systemTypeInstance.FullName;
            if (!s_Blanks.TryGetValue(blankKey, out Object blank) || !blank) s_Blanks[blankKey] = blank = Missing(key, systemTypeInstance);
            return blank;
        }

        /// <summary>
        /// What the start gives for a path that the build carries no asset for (the art): a blank of the
        /// asked type, kept for later loads of that path. Null: nothing.
        /// </summary>
        public static Func<string, Type, Object> Missing { get { return s_Missing; } set { s_Missing = value; s_Blanks.Clear(); } }
        private static Func<string, Type, Object> s_Missing;
        private static readonly Dictionary<string, Object> s_Blanks = new Dictionary<string, Object>();
        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // LoadAsync loads at once and returns a request that is already complete, whereas
            // Unity loads in the background and completes on a later frame.
            var request = new ResourceRequest { asset = Load(path, type) };
            request.Complete();
            return request;
        }
        /// <summary>
        /// LoadAll looks only at registered objects whose key starts with the path, so "Items" also
        /// matches "ItemsExtra/...", and it never reads Folder; Unity loads every asset in that
        /// Resources folder.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string key = Normalize(path);
            return s_Registered.Where(p => p.Key.StartsWith(key, StringComparison.OrdinalIgnoreCase)).Select(p => p.Value).OfType<T>().ToArray();
        }
        public static T GetBuiltinResource<T>(string path) where T : Object { return Load<T>(path); }
        /// <summary>
        /// UnloadAsset ignores its argument and unloads nothing in this stub.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }

        private static string FindFile(string key)
        {
            string full = Path.Combine(Folder, key);
            if (File.Exists(full)) return full;
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            return Directory.GetFiles(dir, Path.GetFileName(full) + ".*").OrderBy(f => f).FirstOrDefault();
        }
    }

    internal static partial class Messages
    {
        public static void InvokePlain(object target, string name)
        {
            var m = target.GetType().GetMethod(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            m?.Invoke(target, null);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal int m_Handle;
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        /// <summary>
        /// path gives the scene name in this stub, whereas Unity gives the scene asset's path.
        /// </summary>
        public string path { get { return name; } }
        public bool isLoaded { get; internal set; }
        public bool IsValid() { return m_Handle != 0; }
        public GameObject[] GetRootGameObjects()
        {
            int handle = m_Handle;
            return GameObject.s_SceneObjects.Where(g => g.transform.parent == null && g.scene.m_Handle == handle).ToArray();
        }
        public static bool operator ==(Scene a, Scene b) { return a.m_Handle == b.m_Handle; }
        public static bool operator !=(Scene a, Scene b) { return a.m_Handle != b.m_Handle; }
        public override bool Equals(object o) { return o is Scene s && s == this; }
        public override int GetHashCode() { return m_Handle; }
    }

    /// <summary>The scenes are the ones the start registers: a name and the code that builds its objects.</summary>
    public static class SceneManager
    {
        private static readonly List<(string name, Action build)> s_Scenes = new List<(string, Action)>();
        private static Scene s_Active;
        private static int s_NextHandle = 1;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        public static void Register(string name, Action build) { s_Scenes.RemoveAll(s => s.name == name); s_Scenes.Add((name, build)); }
        public static int sceneCountInBuildSettings { get { return s_Scenes.Count; } }
        /// <summary>
        /// sceneCount is at most 1 in this stub, so scenes loaded additively are not counted,
        /// unlike Unity, which counts every loaded scene.
        /// </summary>
        public static int sceneCount { get { return s_Active.IsValid() ? 1 : 0; } }
        public static Scene GetActiveScene() { return s_Active; }
        /// <summary>
        /// Only the active scene can be found by name in this stub; any other name gives an invalid
        /// default Scene.
        /// </summary>
        public static Scene GetSceneByName(string name) { return s_Active.name == name ? s_Active : default(Scene); }
        /// <summary>
        /// SetActiveScene always stores the scene and returns true in this stub, whereas Unity
        /// returns false for a scene that is invalid or not loaded.
        /// </summary>
        public static bool SetActiveScene(Scene scene) { s_Active = scene; return true; }

        public static void LoadScene(string name) { LoadScene(name, LoadSceneMode.Single); }
        public static void LoadScene(int index) { LoadScene(s_Scenes[index].name, LoadSceneMode.Single); }
        public static void LoadScene(int index, LoadSceneMode mode) { LoadScene(s_Scenes[index].name, mode); }
        /// <summary>
        /// LoadScene builds the scene and raises its events before returning in this stub, whereas
        /// Unity completes a LoadScene call on the next frame.
        /// </summary>
        public static void LoadScene(string name, LoadSceneMode mode)
        {
            int index = s_Scenes.FindIndex(s => s.name == name);
            if (index < 0) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings."); return; }
            Scene previous = s_Active;
            if (mode == LoadSceneMode.Single)
            {
                EngineLoop.ClearScene();
                if (previous.IsValid()) sceneUnloaded?.Invoke(previous);
            }
            var scene = new Scene { m_Handle = s_NextHandle++, name = name, buildIndex = index, isLoaded = true };
            if (mode == LoadSceneMode.Single || !s_Active.IsValid()) s_Active = scene;
            Time.LevelLoaded();
            s_Scenes[index].build?.Invoke();
            if (mode == LoadSceneMode.Single) activeSceneChanged?.Invoke(previous, scene);
            sceneLoaded?.Invoke(scene, mode);
        }
        public static AsyncOperation LoadSceneAsync(string name) { return LoadSceneAsync(name, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int index) { return LoadSceneAsync(s_Scenes[index].name, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int index, LoadSceneMode mode) { return LoadSceneAsync(s_Scenes[index].name, mode); }
        /// <summary>
        /// LoadSceneAsync loads synchronously in this stub and returns an operation that is already
        /// complete, unlike Unity's load over later frames.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            LoadScene(name, mode);
            op.Complete();
            return op;
        }
        /// <summary>
        /// UnloadSceneAsync ignores the name and unloads nothing in this stub; it only returns a
        /// completed operation and never raises sceneUnloaded, unlike Unity.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string name)
        {
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }
}
