// Stand-in for UnityEngine.PlayerPrefs: typed key/value settings kept in PlayerPrefs.json under Engine.DataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// The file is {"ints":{...},"floats":{...},"strings":{...}}; it is rewritten on every change and
    /// read back on first use after start, after Engine.Reset() and when Engine.DataPath changes.
    /// A key holds one type at a time; reading it as another type gives the default.
    /// </summary>
    public static class PlayerPrefs
    {
        private sealed class Store
        {
            [JsonPropertyName("ints")]
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();

            [JsonPropertyName("floats")]
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();

            [JsonPropertyName("strings")]
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        private const string FileName = "PlayerPrefs.json";

        private static readonly JsonSerializerOptions s_options = new JsonSerializerOptions
        {
            WriteIndented = true,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals
        };

        private static Store s_store;

        private static Store Data
        {
            get
            {
                if (s_store == null)
                {
                    s_store = Read();
                }
                return s_store;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) =>
            Data.Ints.TryGetValue(key, out int value) ? value : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0f) =>
            Data.Floats.TryGetValue(key, out float value) ? value : defaultValue;

        public static string GetString(string key, string defaultValue = "") =>
            Data.Strings.TryGetValue(key, out string value) ? value : defaultValue;

        public static void SetInt(string key, int value)
        {
            Remove(key);
            Data.Ints[key] = value;
            // Each Set writes the whole store to disk at once in this stub, whereas Unity keeps
            // changes in memory and writes them on Save or when the application quits.
            Save();
        }

        public static void SetFloat(string key, float value)
        {
            Remove(key);
            Data.Floats[key] = value;
            Save();
        }

        public static void SetString(string key, string value)
        {
            Remove(key);
            Data.Strings[key] = value ?? "";
            Save();
        }

        public static bool HasKey(string key) =>
            Data.Ints.ContainsKey(key) || Data.Floats.ContainsKey(key) || Data.Strings.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            if (Remove(key))
            {
                Save();
            }
        }

        public static void DeleteAll()
        {
            s_store = new Store();
            Save();
        }

        /// <summary>Writes the file (every change already does).</summary>
        public static void Save()
        {
            // This stub keeps every key in one JSON file under Engine.DataPath, unlike Unity,
            // which uses platform storage such as the registry on Windows or a plist on macOS.
            string directory = Engine.DataPath;
            Directory.CreateDirectory(directory);
            string path = Path.Combine(directory, FileName);
            string temporary = path + ".tmp";
            File.WriteAllText(temporary, JsonSerializer.Serialize(Data, s_options));
            File.Move(temporary, path, true);
        }

        /// <summary>Forgets what is in memory; the file is read again on next use.</summary>
        internal static void Reload()
        {
            s_store = null;
        }

        private static bool Remove(string key)
        {
            bool removed = Data.Ints.Remove(key);
            removed |= Data.Floats.Remove(key);
            removed |= Data.Strings.Remove(key);
            return removed;
        }

        private static Store Read()
        {
            string path = Path.Combine(Engine.DataPath, FileName);
            if (!File.Exists(path))
            {
                return new Store();
            }
            try
            {
                Store store = JsonSerializer.Deserialize<Store>(File.ReadAllText(path), s_options) ?? new Store();
                store.Ints = store.Ints ?? new Dictionary<string, int>();
                store.Floats = store.Floats ?? new Dictionary<string, float>();
                store.Strings = store.Strings ?? new Dictionary<string, string>();
                return store;
            }
            catch (JsonException e)
            {
                Debug.LogWarning("PlayerPrefs file " + path + " could not be read: " + e.Message);
                return new Store();
            }
        }
    }
}
