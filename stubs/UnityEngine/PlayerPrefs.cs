// Stand-in for Unity's PlayerPrefs (see README): keys kept in memory, read from and written by Save() to a file under persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.json";

        private static Dictionary<string, int> _ints;
        private static Dictionary<string, string> _strings;
        private static string _loadedFrom;

        public static bool HasKey(string key)
        {
            Load();
            return _ints.ContainsKey(key) || _strings.ContainsKey(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            Load();
            return _ints.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Load();
            _strings.Remove(key);
            _ints[key] = value;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            Load();
            return _strings.TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Load();
            _ints.Remove(key);
            _strings[key] = value;
        }

        public static void DeleteKey(string key)
        {
            Load();
            _ints.Remove(key);
            _strings.Remove(key);
        }

        public static void DeleteAll()
        {
            Load();
            _ints.Clear();
            _strings.Clear();
        }

        public static void Save()
        {
            Load();
            var content = new PrefsFile { Ints = _ints, Strings = _strings };
            // Values reach the file only through this call, whereas Unity also saves PlayerPrefs
            // by itself when the application quits.
            File.WriteAllText(_loadedFrom, JsonSerializer.Serialize(content));
        }

        /// <summary>Reads the file on first use, and again whenever persistentDataPath points elsewhere.</summary>
        private static void Load()
        {
            string path = Path.Combine(Application.persistentDataPath, FileName);
            if (path == _loadedFrom)
            {
                return;
            }

            // When the path changes, unsaved values for the old path are dropped, and a later Save
            // writes to the new path.
            _loadedFrom = path;
            PrefsFile content = File.Exists(path) ? JsonSerializer.Deserialize<PrefsFile>(File.ReadAllText(path)) : null;
            _ints = content?.Ints ?? new Dictionary<string, int>();
            _strings = content?.Strings ?? new Dictionary<string, string>();
        }

        private sealed class PrefsFile
        {
            public Dictionary<string, int> Ints { get; set; }
            public Dictionary<string, string> Strings { get; set; }
        }
    }
}
