// Stand-in for the Unity engine's PlayerPrefs: the values are kept in the JSON file
// playerprefs.json under Application.persistentDataPath, read when first needed and written on each
// change. The cache is dropped when EngineHost.Reset runs or the data folder changes.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        /// <summary>The file's shape: the values by key (the game keeps only ints here).</summary>
        class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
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

        public static void SetInt(string key, int value)
        {
            Current.ints[key] = value;
            Save();
        }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue)
        {
            int v;
            return Current.ints.TryGetValue(key, out v) ? v : defaultValue;
        }

        static void Save()
        {
            Store s = Current;
            File.WriteAllText(storeFile, JsonConvert.SerializeObject(s, Formatting.Indented));
        }
    }
}
