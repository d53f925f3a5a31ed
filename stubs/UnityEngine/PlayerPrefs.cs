// Stand-in for the Unity engine: PlayerPrefs, kept in a JSON file (EngineHost.DataFolder/PlayerPrefs.json), written on every change.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // key -> [type, value]; type is "int" or "string".
        static Dictionary<string, string[]> values;

        static string FilePath { get { return Path.Combine(EngineHost.DataFolder, "PlayerPrefs.json"); } }

        static Dictionary<string, string[]> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)) : new Dictionary<string, string[]>();
                return values;
            }
        }

        internal static void Reload() { values = null; }

        static void Set(string key, string type, string value)
        {
            Values[key] = new[] { type, value };
            // Unity writes to disk only on Save or on quitting, but this stub writes the file at
            // once on every change.
            Save();
        }

        static string Get(string key, string type)
        {
            string[] entry;
            return Values.TryGetValue(key, out entry) && entry[0] == type ? entry[1] : null;
        }

        public static void SetInt(string key, int value) { Set(key, "int", value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "string", value); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { var value = Get(key, "int"); return value == null ? defaultValue : int.Parse(value, CultureInfo.InvariantCulture); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, "string") ?? defaultValue; }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }

        public static void Save()
        {
            Directory.CreateDirectory(EngineHost.DataFolder);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }
}
