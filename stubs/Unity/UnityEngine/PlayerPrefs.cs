// Stand-in for UnityEngine's PlayerPrefs: a JSON file in Application.persistentDataPath (Unity cannot be had here).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(FilePath));
                        foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                        {
                            values[p.Name] = p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetInt32() : p.Value.GetString();
                        }
                    }
                }
                return values;
            }
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            // Each set rewrites the whole JSON file at once, while Unity keeps changes in memory
            // and writes them to disk only on Save or when the application quits.
            Save();
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            Save();
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }
}
