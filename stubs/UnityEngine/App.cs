// Stands in for the engine's services: Time, Input, Debug, Application, scenes, PlayerPrefs, device info.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        static string S(object m) => m == null ? "Null" : m.ToString();
        public static void Log(object message) => EngineHost.LogHandler(LogType.Log, S(message));
        public static void LogWarning(object message) => EngineHost.LogHandler(LogType.Warning, S(message));
        public static void LogError(object message) => EngineHost.LogHandler(LogType.Error, S(message));
        /// <summary>
        /// Only the exception's type name and message are logged, without the stack trace that
        /// Unity's LogException records.
        /// </summary>
        public static void LogException(Exception e) => EngineHost.LogHandler(LogType.Exception, e.GetType().Name + ": " + e.Message);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; } = Engine.Step;
        public static float time => (float)Engine.time;
        public static float timeScale { get; set; } = 1f;
        public static float realtimeSinceStartup => (float)Engine.realtime;
    }

    public enum KeyCode
    {
        None = 0, F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12
    }

    public static class Input
    {
        internal static readonly Dictionary<object, bool[]> buttons = new Dictionary<object, bool[]>(), keys = new Dictionary<object, bool[]>(), mouse = new Dictionary<object, bool[]>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>(StringComparer.OrdinalIgnoreCase);
        public static Vector3 mousePosition { get; internal set; }

        // [0] held now, [1] held when the last frame began, [2] held when this frame began
        internal static void Set(Dictionary<object, bool[]> d, object k, bool down)
        {
            if (k is string s) k = s.ToLowerInvariant();
            if (!d.TryGetValue(k, out var v)) d[k] = v = new bool[3];
            v[0] = down;
        }
        static bool[] Get(Dictionary<object, bool[]> d, object k) => d.TryGetValue(k is string s ? s.ToLowerInvariant() : k, out var v) ? v : new bool[3];
        internal static void BeginFrame()
        {
            foreach (var d in new[] { buttons, keys, mouse }) foreach (var v in d.Values) { v[1] = v[2]; v[2] = v[0]; }
        }
        internal static void Clear()
        {
            buttons.Clear(); keys.Clear(); mouse.Clear(); axes.Clear(); mousePosition = Vector3.zero;
        }

        /// <summary>
        /// An axis or button name that was never set reads as 0 or false here, whereas Unity throws
        /// ArgumentException for one that is not set up in the input manager.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;
        public static bool GetButton(string buttonName) => Get(buttons, buttonName)[0];
        public static bool GetButtonDown(string buttonName) { var v = Get(buttons, buttonName); return v[2] && !v[1]; }
        public static bool GetButtonUp(string buttonName) { var v = Get(buttons, buttonName); return !v[2] && v[1]; }
        public static bool GetKeyDown(string name)
        {
            // Only the names of the KeyCode members above parse, ignoring case, and any other name
            // gives false, whereas Unity accepts names such as "space" and throws for unknown
            // ones.
            if (!Enum.TryParse(name, true, out KeyCode k)) return false;
            var v = Get(keys, k); return v[2] && !v[1];
        }
        public static bool GetMouseButton(int button) => Get(mouse, button)[0];
        public static bool GetMouseButtonDown(int button) { var v = Get(mouse, button); return v[2] && !v[1]; }
        public static bool GetMouseButtonUp(int button) { var v = Get(mouse, button); return !v[2] && v[1]; }
    }

    public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        public static string persistentDataPath => EngineHost.PersistentDataPath;
        // The game ships as an Android build; this is the device it runs on.
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool runInBackground { get; set; }
        /// <summary>
        /// Both calls only print, so no browser opens and Quit does not end the process, unlike
        /// Unity in a player build.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("[app] OpenURL " + url);
        public static void Quit() => Console.WriteLine("[app] Quit");
        public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
        public static int loadedLevel => Engine.SceneIndex(Engine.scene);
        public static string loadedLevelName => Engine.scene;
        /// <summary>
        /// Writes the same fixed image bytes whatever is on screen and ignores superSize, unlike
        /// Unity, which saves the rendered frame.
        /// </summary>
        public static void CaptureScreenshot(string filename, int superSize = 0) =>
            File.WriteAllBytes(Path.GetFullPath(filename), Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII="));
    }

    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }
        static Store s_store;
        // In a folder of its own, as on a device the prefs are not among the app's data files.
        static string FilePath => Path.Combine(EngineHost.PersistentDataPath, "prefs", "playerprefs.json");
        static Store Data => s_store ??= Read();
        static Store Read()
        {
            try { if (File.Exists(FilePath)) return JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) ?? new Store(); }
            catch (Exception e) { Debug.LogWarning("PlayerPrefs file unreadable: " + e.Message); }
            return new Store();
        }
        internal static void Load() => s_store = null;
        /// <summary>
        /// Every Set rewrites the whole file at once, whereas Unity holds changes in memory until
        /// PlayerPrefs.Save or quit.
        /// </summary>
        static void Write(string key, object v)
        {
            var d = Data;
            d.ints.Remove(key); d.floats.Remove(key); d.strings.Remove(key);
            if (v is int i) d.ints[key] = i; else if (v is float f) d.floats[key] = f; else d.strings[key] = (string)v;
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(d, new JsonSerializerOptions { WriteIndented = true }));
        }
        public static int GetInt(string key, int defaultValue = 0) => Data.ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Write(key, value);
        public static string GetString(string key, string defaultValue = "") => Data.strings.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) => Write(key, value ?? "");
        public static bool HasKey(string key) => Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key);
    }

    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    // Fixed values, as one handset would report them.
    public static class SystemInfo
    {
        public static string deviceModel => "Generic Handset GH-5";
        public static DeviceType deviceType => DeviceType.Handheld;
        public static string deviceUniqueIdentifier => "8f14e45fceea167a5a36dedd4bea2543";
        public static string operatingSystem => "Android OS 7.0 / API-24 (NRD90M/100)";
    }

    public static class QualitySettings
    {
        internal static int level = 2;
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => level = index;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
        public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = sceneBuildIndex < Engine.sceneNames.Count ? Engine.sceneNames[sceneBuildIndex] : sceneBuildIndex.ToString();
        public static Scene GetActiveScene() => new Scene { name = Engine.scene };
    }
}
