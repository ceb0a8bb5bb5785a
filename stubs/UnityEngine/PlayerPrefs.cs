// Stand-in for the Unity engine's PlayerPrefs: the values are kept in the JSON file
// playerprefs.json under Application.persistentDataPath, read when first needed and written on each
// change. The cache is dropped when EngineHost.Reset runs or the data folder changes.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        /// <summary>The file's shape: each key is in one of the three tables, by the type it was set with.</summary>
        class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static Store store;
        static string storeFile;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        static Store Current
        {
            get
            {
                string file = FilePath;
                if (store == null || file != storeFile)
                {
                    storeFile = file;
                    store = File.Exists(file) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(file)) : null;
                    if (store == null) store = new Store();
                }
                return store;
            }
        }

        internal static void ResetCache()
        {
            store = null;
            storeFile = null;
        }

        static void Remove(Store s, string key)
        {
            s.ints.Remove(key);
            s.floats.Remove(key);
            s.strings.Remove(key);
        }

        public static void SetInt(string key, int value)
        {
            Store s = Current;
            Remove(s, key);
            s.ints[key] = value;
            Save();
        }

        public static void SetFloat(string key, float value)
        {
            Store s = Current;
            Remove(s, key);
            s.floats[key] = value;
            Save();
        }

        public static void SetString(string key, string value)
        {
            Store s = Current;
            Remove(s, key);
            s.strings[key] = value ?? "";
            Save();
        }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue)
        {
            int v;
            return Current.ints.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }

        public static float GetFloat(string key, float defaultValue)
        {
            float v;
            return Current.floats.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, ""); }

        public static string GetString(string key, string defaultValue)
        {
            string v;
            return Current.strings.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static bool HasKey(string key)
        {
            Store s = Current;
            return s.ints.ContainsKey(key) || s.floats.ContainsKey(key) || s.strings.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Remove(Current, key);
            Save();
        }

        public static void DeleteAll()
        {
            store = new Store();
            storeFile = FilePath;
            Save();
        }

        public static void Save()
        {
            Store s = Current;
            File.WriteAllText(storeFile, JsonConvert.SerializeObject(s, Formatting.Indented));
        }
    }
}
