// Stand-in for the engine's Application, PlayerPrefs (kept in a file in a folder the host sets),
// Resources (read from the files under a folder the host sets), Debug and JsonUtility.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, LinuxPlayer = 13 }

    public static class Application
    {
        public static RuntimePlatform platform =>
            OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; } = -1;
        public static string dataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Data");
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "KeyboardSports");

        /// <summary>Ends play: every live behaviour gets OnApplicationQuit; the host decides when the process exits.</summary>
        public static void Quit() => EngineHost.Quit();
    }

    public static class PlayerPrefs
    {
        static string folder = Application.persistentDataPath;
        static Dictionary<string, JsonNode> values;

        /// <summary>Host side: the folder that holds the prefs file; the prefs are read again from there.</summary>
        public static string Folder
        {
            get => folder;
            set { folder = value; values = null; }
        }

        static string FilePath => Path.Combine(folder, "playerprefs.json");

        static Dictionary<string, JsonNode> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, JsonNode>();
                if (File.Exists(FilePath))
                    foreach (var pair in JsonNode.Parse(File.ReadAllText(FilePath)).AsObject())
                        values[pair.Key] = pair.Value?.DeepClone();
                return values;
            }
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key) => Values.TryGetValue(key, out var v) && v.GetValueKind() == JsonValueKind.Number ? (int)v : 0;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) =>
            Values.TryGetValue(key, out var v) && v.GetValueKind() == JsonValueKind.String ? (string)v : defaultValue;
        public static void SetInt(string key, int value) { Values[key] = value; Save(); }
        public static void SetString(string key, string value) { Values[key] = value; Save(); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }

        public static void Save()
        {
            var json = new JsonObject();
            foreach (var pair in Values) json[pair.Key] = pair.Value?.DeepClone();
            Directory.CreateDirectory(folder);
            File.WriteAllText(FilePath, json.ToJsonString());
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        internal static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();

        /// <summary>
        /// The file under the Resources folder whose name without extension is the path. Text
        /// assets hold the file's text, textures its decoded image; other kinds of asset are blank
        /// placeholders.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            var file = FindFiles(Path.GetDirectoryName(path), Path.GetFileName(path)).FirstOrDefault();
            return file == null ? null : LoadFile<T>(file);
        }

        public static T[] LoadAll<T>(string path) where T : Object =>
            FindFiles(path, "*").Select(LoadFile<T>).Where(a => a != null).ToArray();

        static IEnumerable<string> FindFiles(string folder, string name)
        {
            var dir = Path.Combine(EngineHost.ResourcesFolder, folder ?? "");
            if (!Directory.Exists(dir)) return Enumerable.Empty<string>();
            return Directory.GetFiles(dir, name + ".*").OrderBy(f => f, StringComparer.Ordinal);
        }

        static T LoadFile<T>(string file) where T : Object
        {
            var key = (file, typeof(T));
            if (cache.TryGetValue(key, out var cached)) return (T)cached;
            Object asset;
            if (typeof(T).IsAssignableFrom(typeof(TextAsset)) && IsText(file))
                asset = new TextAsset { text = File.ReadAllText(file) };
            else if (typeof(T) == typeof(Texture2D))
            {
                var texture = new Texture2D(4, 4, TextureFormat.RGBA32, false);
                texture.LoadImage(File.ReadAllBytes(file));
                asset = texture;
            }
            else if (typeof(T) == typeof(GameObject) || typeof(T).IsAbstract)
                return null;
            else if (typeof(T) == typeof(AudioClip) && Path.GetExtension(file).ToLowerInvariant() == ".wav")
                asset = new AudioClip { length = AudioClip.WavLength(file) };
            else
                asset = (Object)Activator.CreateInstance(typeof(T), true);
            asset.name = Path.GetFileNameWithoutExtension(file);
            cache[key] = asset;
            return (T)asset;
        }

        static bool IsText(string file) => new[] { ".txt", ".xml", ".json", ".bytes", ".csv" }.Contains(Path.GetExtension(file).ToLowerInvariant());
    }

    public static class Debug
    {
        public static void Log(object message) => EngineHost.RaiseLog(LogType.Log, message?.ToString());
        public static void LogWarning(object message) => EngineHost.RaiseLog(LogType.Warning, message?.ToString());
        public static void LogError(object message) => EngineHost.RaiseLog(LogType.Error, message?.ToString());
        public static void LogError(object message, Object context) => LogError(message);
        internal static void LogException(Exception e) => EngineHost.RaiseLog(LogType.Exception, e.ToString());
        public static void Break() { }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    /// <summary>JSON over an object's public and [SerializeField] fields.</summary>
    public static class JsonUtility
    {
        static IEnumerable<FieldInfo> Fields(Type type) =>
            type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(f => (f.IsPublic && !f.IsNotSerialized) || f.IsDefined(typeof(SerializeField), true));

        public static T FromJson<T>(string json)
        {
            var obj = Activator.CreateInstance(typeof(T), true);
            var node = JsonNode.Parse(json).AsObject();
            foreach (var f in Fields(typeof(T)))
                if (node.TryGetPropertyValue(f.Name, out var v) && v != null)
                    f.SetValue(obj, v.Deserialize(f.FieldType, new JsonSerializerOptions { IncludeFields = true }));
            return (T)obj;
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            var node = new JsonObject();
            foreach (var f in Fields(obj.GetType()))
                node[f.Name] = JsonSerializer.SerializeToNode(f.GetValue(obj), f.FieldType, new JsonSerializerOptions { IncludeFields = true });
            return node.ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint });
        }
    }

    public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
    public class PropertyAttribute : Attribute { }
    public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public sealed class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    public sealed class MultilineAttribute : PropertyAttribute { public MultilineAttribute() { } }
    public sealed class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } }
    public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type m_Type0, m_Type1;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }
}
