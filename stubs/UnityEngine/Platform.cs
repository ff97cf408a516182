// Stand-in for Unity's platform services: Time, Input (touches, mouse button 0, keys), Screen,
// Application, Debug, PlayerPrefs (kept in a file) and Resources (ScriptableObjects read from JSON).
// The host sets the input of each frame with Input.Set* and the phone's language through
// Application.systemLanguage.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Every frame lasts a fixed sixtieth of a second here, unlike Unity, which measures the
        /// real time since the last frame.
        /// </summary>
        public static float deltaTime { get { return 1f / 60; } }
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode { None = 0, Escape = 27, UpArrow = 273, DownArrow = 274 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static bool mouse, lastMouse;
        static HashSet<KeyCode> keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();

        public static Touch[] touches { get; private set; } = new Touch[0];

        // A touching finger also holds mouse button 0, as on a phone.
        public static bool GetMouseButton(int button) { return button == 0 && (mouse || touches.Length > 0); }
        public static bool GetMouseButtonDown(int button) { return GetMouseButton(button) && !lastMouse; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !GetMouseButton(0) && lastMouse; }
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !lastKeys.Contains(key); }

        /// <summary>The host's input for the next frames.</summary>
        public static void SetTouches(params Touch[] value) { touches = value; }
        public static void SetMouseButton(bool held) { mouse = held; }
        public static void SetKey(KeyCode key, bool held)
        {
            if (held) keys.Add(key);
            else keys.Remove(key);
        }

        internal static void EndFrame()
        {
            lastMouse = GetMouseButton(0);
            lastKeys = new HashSet<KeyCode>(keys);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is a fixed portrait size, unlike Unity, which reports the actual screen or
        /// window.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public enum SystemLanguage { Chinese, English, French, German, Japanese, Korean, Spanish, Unknown }

    public static class Application
    {
        public static bool isPlaying { get; internal set; }
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        /// <summary>Set by Quit: the host stops.</summary>
        public static bool hasQuit { get; set; }
        public static string persistentDataPath
        {
            get
            {
                return Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH")
                    ?? Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            }
        }
        public static void Quit() { hasQuit = true; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }
        static Store store;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        // Read from the file at first use.
        static Store Prefs
        {
            get
            {
                return store ?? (store = File.Exists(FilePath)
                    ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store());
            }
        }

        public static void SetInt(string key, int value) { Prefs.Strings.Remove(key); Prefs.Ints[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { return Prefs.Ints.TryGetValue(key, out var v) ? v : defaultValue; }
        public static void SetString(string key, string value) { Prefs.Ints.Remove(key); Prefs.Strings[key] = value; }
        public static string GetString(string key, string defaultValue = "") { return Prefs.Strings.TryGetValue(key, out var v) ? v : defaultValue; }
        public static bool HasKey(string key) { return Prefs.Ints.ContainsKey(key) || Prefs.Strings.ContainsKey(key); }
        public static void DeleteKey(string key) { Prefs.Ints.Remove(key); Prefs.Strings.Remove(key); }
        public static void DeleteAll() { store = new Store(); }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            Converters = { new JsonStringEnumConverter() },
        };

        /// <summary>A ScriptableObject read from Resources/path.json beside the program, one per path; else null.</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (!loaded.TryGetValue(path, out var asset))
            {
                var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
                if (!typeof(ScriptableObject).IsAssignableFrom(typeof(T)) || !File.Exists(file)) return null;
                asset = (Object)JsonSerializer.Deserialize(File.ReadAllText(file), typeof(T), options);
                asset.name = Path.GetFileName(path);
                loaded[path] = asset;
            }
            return asset as T;
        }
    }
}
