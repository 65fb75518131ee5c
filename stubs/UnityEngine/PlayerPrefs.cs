// Engine stand-in (UnityEngine): PlayerPrefs kept in one JSON file (PlayerPrefs.json) under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private sealed class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        private static readonly object _lock = new object();
        private static Store _store;
        private static string _file;

        /// <summary>The file the prefs live in.</summary>
        public static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        private static Store Data
        {
            get
            {
                string file = FilePath;
                if (_store == null || _file != file)
                {
                    _file = file;
                    _store = null;
                    if (File.Exists(file))
                    {
                        try
                        {
                            _store = JsonConvert.DeserializeObject<Store>(File.ReadAllText(file));
                        }
                        catch (Exception e)
                        {
                            Debug.LogWarning("PlayerPrefs: could not read " + file + ": " + e.Message);
                        }
                    }
                    if (_store == null)
                    {
                        _store = new Store();
                    }
                }
                return _store;
            }
        }

        public static void SetInt(string key, int value)
        {
            lock (_lock)
            {
                Store s = Data;
                s.floats.Remove(key);
                s.strings.Remove(key);
                s.ints[key] = value;
            }
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            lock (_lock)
            {
                int v;
                return Data.ints.TryGetValue(key, out v) ? v : defaultValue;
            }
        }

        public static void SetFloat(string key, float value)
        {
            lock (_lock)
            {
                Store s = Data;
                s.ints.Remove(key);
                s.strings.Remove(key);
                s.floats[key] = value;
            }
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            lock (_lock)
            {
                float v;
                return Data.floats.TryGetValue(key, out v) ? v : defaultValue;
            }
        }

        public static void SetString(string key, string value)
        {
            lock (_lock)
            {
                Store s = Data;
                s.ints.Remove(key);
                s.floats.Remove(key);
                s.strings[key] = value ?? "";
            }
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            lock (_lock)
            {
                string v;
                return Data.strings.TryGetValue(key, out v) ? v : defaultValue;
            }
        }

        public static bool HasKey(string key)
        {
            lock (_lock)
            {
                Store s = Data;
                return s.ints.ContainsKey(key) || s.floats.ContainsKey(key) || s.strings.ContainsKey(key);
            }
        }

        public static void DeleteKey(string key)
        {
            lock (_lock)
            {
                Store s = Data;
                s.ints.Remove(key);
                s.floats.Remove(key);
                s.strings.Remove(key);
            }
        }

        public static void DeleteAll()
        {
            lock (_lock)
            {
                Store s = Data;
                s.ints.Clear();
                s.floats.Clear();
                s.strings.Clear();
            }
        }

        public static void Save()
        {
            lock (_lock)
            {
                if (_store == null)
                {
                    return;
                }
                Directory.CreateDirectory(Path.GetDirectoryName(_file));
                // Only this call writes the file, and unsaved values are lost when the process
                // ends, whereas Unity also saves prefs when the application quits.
                File.WriteAllText(_file, JsonConvert.SerializeObject(_store, Formatting.Indented));
            }
        }

        internal static void ResetCache()
        {
            lock (_lock)
            {
                _store = null;
                _file = null;
            }
        }
    }
}
