// Stand-in for Unity's PlayerPrefs (UnityEngine): typed key/values kept as JSON in PlayerPrefs.json under persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    // Loaded on first use (again after FrameDriver.Reset or when persistentDataPath changes); every change is written through.
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> s_Values;
        private static string s_File;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, object> Values
        {
            get
            {
                var file = FilePath;
                if (s_Values != null && s_File == file) return s_Values;
                s_File = file;
                s_Values = new Dictionary<string, object>();
                if (File.Exists(file))
                {
                    try
                    {
                        using var doc = JsonDocument.Parse(File.ReadAllText(file));
                        foreach (var p in doc.RootElement.EnumerateObject())
                        {
                            var v = p.Value.GetProperty("value");
                            switch (p.Value.GetProperty("type").GetString())
                            {
                                case "int": s_Values[p.Name] = v.GetInt32(); break;
                                case "float": s_Values[p.Name] = v.GetSingle(); break;
                                default: s_Values[p.Name] = v.GetString(); break;
                            }
                        }
                    }
                    catch (JsonException e)
                    {
                        Debug.LogWarning("PlayerPrefs: unreadable " + file + ": " + e.Message);
                    }
                }
                return s_Values;
            }
        }

        private static T Get<T>(string key, T defaultValue) => Values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;

        private static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        public static int GetInt(string key) => Get(key, 0);
        public static int GetInt(string key, int defaultValue) => Get(key, defaultValue);
        public static float GetFloat(string key) => Get(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Get(key, defaultValue);
        public static string GetString(string key) => Get(key, "");
        public static string GetString(string key, string defaultValue) => Get(key, defaultValue);

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");

        public static bool HasKey(string key) => Values.ContainsKey(key);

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
            var values = Values;
            using var stream = new MemoryStream();
            using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
            {
                w.WriteStartObject();
                foreach (var kv in values)
                {
                    w.WriteStartObject(kv.Key);
                    switch (kv.Value)
                    {
                        case int i: w.WriteString("type", "int"); w.WriteNumber("value", i); break;
                        case float f: w.WriteString("type", "float"); w.WriteNumber("value", f); break;
                        default: w.WriteString("type", "string"); w.WriteString("value", (string)kv.Value); break;
                    }
                    w.WriteEndObject();
                }
                w.WriteEndObject();
            }
            File.WriteAllBytes(s_File, stream.ToArray());
        }

        internal static void ClearCache()
        {
            s_Values = null;
            s_File = null;
        }
    }
}
