// Stand-in for Unity's platform services: Time, Debug, PlayerPrefs, Resources, Application, Input, Screen, Random, WWW.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float step)
        {
            unscaledDeltaTime = step;
            unscaledTime += step;
            deltaTime = step * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
        }
    }

    public enum LogType { Error, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>Every message logged since the last Engine.Reset, for tests.</summary>
        public static List<KeyValuePair<LogType, string>> History { get; } = new List<KeyValuePair<LogType, string>>();

        /// <summary>False: the game runs as a release build.</summary>
        public static bool isDebugBuild { get; set; }

        /// <summary>Whether messages are printed to the console as well.</summary>
        public static bool Echo { get; set; } = true;

        private static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            History.Add(new KeyValuePair<LogType, string>(type, text));
            if (Echo)
                Console.WriteLine("[" + type + "] " + text);
        }

        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> values;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        private static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, JsonElement>();
                return values;
            }
        }

        /// <summary>Drops the values in memory; the next read takes them from the file.</summary>
        public static void Reload() { values = null; }

        private static void Set(string key, object value) { Values[key] = JsonSerializer.SerializeToElement(value); }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? (int)v.GetDouble() : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? (float)v.GetDouble() : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }

        /// <summary>
        /// Only this call writes the file, so values that are set and never saved are lost, whereas
        /// Unity also writes PlayerPrefs to disk when the application quits.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; internal set; }
    }

    /// <summary>Reads src/Resources as copied beside the program: text files are TextAssets, JSON files fill ScriptableObjects, art and sound are blank placeholders.</summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static string RootPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static void UnloadAll() { cache.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type type)
        {
            string dir = Path.Combine(RootPath, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir))
                return null;
            string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault();
            if (file == null)
                return null;
            Object asset = LoadFile(file, type);
            return asset != null && type.IsInstanceOfType(asset) ? asset : null;
        }

        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }

        public static Object[] LoadAll(string path, Type type)
        {
            string dir = Path.Combine(RootPath, path);
            if (!Directory.Exists(dir))
                return new Object[0];
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => LoadFile(f, type)).Where(a => a != null && type.IsInstanceOfType(a)).ToArray();
        }

        private static Object LoadFile(string file, Type type)
        {
            string key = file + "|" + (type == typeof(TextAsset) ? "text" : "asset");
            if (cache.TryGetValue(key, out Object cached))
                return cached;
            string name = Path.GetFileNameWithoutExtension(file);
            Object asset;
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".json":
                    asset = type == typeof(TextAsset) ? new TextAsset(File.ReadAllText(file)) : LoadScriptableObject(file, type);
                    break;
                case ".png":
                case ".jpg":
                    asset = typeof(Sprite).IsAssignableFrom(type) ? (Object)new Sprite() : new Texture2D(2, 2);
                    break;
                case ".wav":
                case ".ogg":
                case ".mp3":
                    asset = new AudioClip();
                    break;
                case ".anim":
                    asset = LoadClip(File.ReadAllText(file));
                    break;
                case ".prefab":
                    asset = Engine.CreateAsset(name);
                    // Each line "Child: Component, Component" adds a child object with those components; ": Component" adds them to the root.
                    // A component may be followed by a JSON object of its serialized fields: ": PooledParticleSystem {"effectType": "MatchParticle"}".
                    foreach (string[] line in File.ReadAllLines(file).Select(l => l.Split(':', 2)).Where(l => l.Length == 2))
                    {
                        GameObject child = (GameObject)asset;
                        if (line[0].Trim() != "")
                        {
                            child = new GameObject(line[0].Trim());
                            child.transform.SetParent(((GameObject)asset).transform, false);
                        }
                        foreach (string[] component in line[1].Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Select(c => c.Split(' ', 2)))
                        {
                            Component added = child.AddComponent(Serialization.FindType(component[0]));
                            if (component.Length == 2)
                                using (JsonDocument fields = JsonDocument.Parse(component[1]))
                                    Serialization.FromJson(added, fields.RootElement);
                        }
                    }
                    break;
                default:
                    asset = new TextAsset(File.ReadAllText(file));
                    break;
            }
            if (asset == null)
                return null;
            asset.name = name;
            cache[key] = asset;
            return asset;
        }

        /// <summary>A clip file: {"length": seconds, "events": [{"time", "functionName", "objectReferenceParameter": a Resources path}]}.</summary>
        private static AnimationClip LoadClip(string text)
        {
            AnimationClip clip = new AnimationClip();
            using (JsonDocument doc = JsonDocument.Parse(text))
            {
                JsonElement root = doc.RootElement;
                if (root.TryGetProperty("length", out JsonElement length))
                    clip.length = length.GetSingle();
                if (root.TryGetProperty("events", out JsonElement events))
                    foreach (JsonElement e in events.EnumerateArray())
                        clip.AddEvent(new AnimationEvent
                        {
                            time = e.GetProperty("time").GetSingle(),
                            functionName = e.GetProperty("functionName").GetString(),
                            objectReferenceParameter = e.TryGetProperty("objectReferenceParameter", out JsonElement o) ? Load(o.GetString()) : null,
                        });
            }
            return clip;
        }

        private static Object LoadScriptableObject(string file, Type requested)
        {
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
            {
                JsonElement root = doc.RootElement;
                Type type = root.TryGetProperty("m_Script", out JsonElement script) ? Serialization.FindType(script.GetString()) : requested;
                if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
                    return null;
                ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
                Serialization.Normalize(so);
                so.name = Path.GetFileNameWithoutExtension(file);
                Serialization.FromJson(so, root);
                Engine.Invoke(so, "OnEnable");
                return so;
            }
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        private static string dataDir;

        /// <summary>Where PlayerPrefs and the stand-ins keep their files: GAME_DATA_DIR, else a folder in the user's local data.</summary>
        public static string persistentDataPath
        {
            get
            {
                return dataDir ?? (dataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "match3-game"));
            }
            set { dataDir = value; }
        }

        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static string productName { get; set; } = "Game";
        /// <summary>
        /// This is always false in this stub, while in Unity it is true when the game runs in the
        /// web player.
        /// </summary>
        public static bool isWebPlayer { get { return false; } }
        public static bool runInBackground { get; set; }
        /// <summary>
        /// This is a fixed, settable value here, while Unity's property is read-only and reports
        /// the device's actual connection.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>The URLs the game asked to open, latest last.</summary>
        public static List<string> OpenedURLs { get; } = new List<string>();
        public static bool QuitRequested { get; private set; }

        public static string loadedLevelName { get { return Engine.ActiveScene.name; } }

        public static void LoadLevel(string name) { Engine.RequestLoad(name); }
        /// <summary>
        /// This opens nothing: the stub records the URL and logs it, while Unity hands the URL to
        /// the system to open.
        /// </summary>
        public static void OpenURL(string url) { OpenedURLs.Add(url); Debug.Log("OpenURL " + url); }
        /// <summary>
        /// This only raises QuitRequested and the program keeps running, while a Unity player
        /// closes.
        /// </summary>
        public static void Quit() { QuitRequested = true; }
    }

    public enum KeyCode { Escape = 27 }

    public enum TouchPhase { Began, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>Input that a test or the host gives for the next frame.</summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Touch[] touches { get; set; } = new Touch[0];
        public static int touchCount { get { return touches.Length; } }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        /// <summary>The key counts as pressed during the next frame.</summary>
        public static void PressKey(KeyCode key) { keysDown.Add(key); }

        internal static void EndFrame() { keysDown.Clear(); }
        internal static void Reset() { keysDown.Clear(); touches = new Touch[0]; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
    }

    public static class Random
    {
        private static System.Random rng = new System.Random();

        public static void InitState(int seed) { rng = new System.Random(seed); }
        /// <summary>
        /// NextDouble stays below 1, so this value is never 1, while Unity's Random.value can
        /// return both 0 and 1.
        /// </summary>
        public static float value { get { return (float)rng.NextDouble(); } }
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
        /// <summary>
        /// max itself never comes back here, because NextDouble stays below 1, while Unity's float
        /// Range includes max.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
    }

    public static class LayerMask
    {
        private static readonly List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        /// <summary>
        /// An unknown name is added and gets the next index here, while Unity returns -1 for a
        /// layer name that is not defined.
        /// </summary>
        public static int NameToLayer(string name)
        {
            if (!layers.Contains(name))
                layers.Add(name);
            return layers.IndexOf(name);
        }

    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        /// <summary>
        /// The body is empty, so nothing is drawn, while Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    /// <summary>No network here: a download finishes at once with an empty body; a picture is a blank texture.</summary>
    public class WWW
    {
        public WWW(string url)
        {
        }

        public string error { get; private set; }
        public bool isDone { get { return true; } }
        public Texture2D texture { get { return new Texture2D(2, 2); } }
    }
}
