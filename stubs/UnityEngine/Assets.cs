// Stand-in for the Unity engine: Resources and the asset types (TextAsset, Sprite, AudioClip), AudioSource,
// JsonUtility and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    /// <summary>
    /// Reads assets from files under the app's Resources folder, caching each one by file path, and
    /// handles JSON and the PlayerPrefs file with System.Text.Json; AudioSource keeps its settings
    /// but plays no sound.
    /// </summary>
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Sprite : Object
    {
        /// Pixel size from the PNG header (used by Image.SetNativeSize).
        internal Vector2 m_Size;
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    /// Plays nothing; remembers what it was told.
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }
        /// <summary>
        /// Stays true until Stop is called; in Unity it turns false once a non-looping clip has
        /// finished.
        /// </summary>
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    /// Loads from <AppContext.BaseDirectory>/Resources: .prefab (prefab GameObject, not in the scene),
    /// .json (TextAsset), .png (Sprite), .wav (AudioClip); anything else is null.
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        static readonly (string ext, Type type)[] s_Kinds =
        {
            (".prefab", typeof(GameObject)), (".json", typeof(TextAsset)), (".png", typeof(Sprite)), (".wav", typeof(AudioClip)),
        };

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string root = Path.Combine(AppContext.BaseDirectory, "Resources");
            foreach ((string ext, Type type) in s_Kinds)
            {
                if (!systemTypeInstance.IsAssignableFrom(type)) continue;
                string file = Path.Combine(root, path + ext);
                if (s_Cache.TryGetValue(file, out Object cached)) return cached;
                if (!File.Exists(file)) continue;
                Object asset = Read(file, type);
                asset.name = Path.GetFileNameWithoutExtension(file);
                s_Cache[file] = asset;
                return asset;
            }
            return null;
        }

        static Object Read(string file, Type type)
        {
            if (type == typeof(GameObject))
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
                    return new GameObject("", false, false) { m_IsAsset = true, m_PrefabNode = doc.RootElement.Clone() };
            }
            if (type == typeof(TextAsset)) return new TextAsset { text = File.ReadAllText(file) };
            byte[] b = File.ReadAllBytes(file);
            if (type == typeof(Sprite))
            {
                Sprite s = new Sprite();
                if (b.Length >= 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
                    s.m_Size = new Vector2(BigEndian(b, 16), BigEndian(b, 20));
                return s;
            }
            // WAV: length = data chunk size / byte rate of the fmt chunk.
            AudioClip clip = new AudioClip();
            int byteRate = 0;
            for (int i = 12; i + 8 <= b.Length; i += 8 + BitConverter.ToInt32(b, i + 4) + (BitConverter.ToInt32(b, i + 4) & 1))
            {
                string id = System.Text.Encoding.ASCII.GetString(b, i, 4);
                if (id == "fmt " && i + 16 <= b.Length) byteRate = BitConverter.ToInt32(b, i + 16);
                if (id == "data") { if (byteRate > 0) clip.length = BitConverter.ToInt32(b, i + 4) / (float)byteRate; break; }
            }
            return clip;
        }

        static int BigEndian(byte[] b, int i) { return (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3]; }
    }

    /// Public fields only, as the engine's serializer (nested classes and List<T> included).
    public static class JsonUtility
    {
        /// <summary>
        /// Only public fields are read and written here, while Unity's JsonUtility also handles
        /// private fields marked SerializeField.
        /// </summary>
        static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } },
        };
        static readonly JsonSerializerOptions s_Pretty = new JsonSerializerOptions(s_Options) { WriteIndented = true };

        static void FieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            for (int i = info.Properties.Count - 1; i >= 0; i--)
                if (info.Properties[i].AttributeProvider is PropertyInfo) info.Properties.RemoveAt(i);
        }

        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, s_Options); }
        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint) { return JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? s_Pretty : s_Options); }
    }

    /// Kept in <persistentDataPath>/PlayerPrefs.json, a flat object of numbers and strings, written on every Set.
    public static class PlayerPrefs
    {
        internal static Dictionary<string, object> s_Cache;
        static string s_CachePath;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, object> Prefs
        {
            get
            {
                string file = FilePath;
                if (s_Cache != null && s_CachePath == file) return s_Cache;
                s_Cache = new Dictionary<string, object>();
                s_CachePath = file;
                if (File.Exists(file))
                {
                    using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
                        foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                        {
                            if (p.Value.ValueKind == JsonValueKind.String) s_Cache[p.Name] = p.Value.GetString();
                            else if (p.Value.TryGetInt32(out int i)) s_Cache[p.Name] = i;
                            else s_Cache[p.Name] = (float)p.Value.GetDouble();
                        }
                }
                return s_Cache;
            }
        }


        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            Prefs.TryGetValue(key, out object v);
            return v is int i ? i : v is float f ? (int)f : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            Prefs.TryGetValue(key, out object v);
            return v as string ?? defaultValue;
        }

        /// <summary>
        /// Unity keeps set values in memory until Save or quit, but this stub rewrites the whole
        /// file on each call.
        /// </summary>
        public static void SetInt(string key, int value) { Prefs[key] = value; Save(); }
        public static void SetString(string key, string value) { Prefs[key] = value; Save(); }

        public static void Save()
        {
            Dictionary<string, object> prefs = Prefs;
            Directory.CreateDirectory(Application.persistentDataPath);
            using (MemoryStream ms = new MemoryStream())
            {
                using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = true }))
                {
                    w.WriteStartObject();
                    foreach (KeyValuePair<string, object> kv in prefs)
                    {
                        if (kv.Value is int i) w.WriteNumber(kv.Key, i);
                        else if (kv.Value is float f) w.WriteNumber(kv.Key, f);
                        else w.WriteString(kv.Key, (string)kv.Value);
                    }
                    w.WriteEndObject();
                }
                File.WriteAllBytes(FilePath, ms.ToArray());
            }
        }
    }
}
