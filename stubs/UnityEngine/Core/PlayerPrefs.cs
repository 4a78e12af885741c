// Stand-in for Unity's PlayerPrefs: a key-value store kept in a file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> store;
        static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, object> Store
        {
            get
            {
                if (store != null) return store;
                store = new Dictionary<string, object>();
                if (System.IO.File.Exists(File))
                    foreach (string line in System.IO.File.ReadAllLines(File))
                    {
                        string[] p = line.Split('\t');
                        if (p.Length != 3) continue;
                        string key = Decode(p[1]), value = Decode(p[2]);
                        store[key] = p[0] == "i" ? int.Parse(value, CultureInfo.InvariantCulture)
                            : p[0] == "f" ? (object)float.Parse(value, CultureInfo.InvariantCulture) : value;
                    }
                return store;
            }
        }

        static string Encode(string s) { return Convert.ToBase64String(Encoding.UTF8.GetBytes(s)); }
        static string Decode(string s) { return Encoding.UTF8.GetString(Convert.FromBase64String(s)); }

        internal static void Reload() { store = null; }

        /// <summary>
        /// Every set rewrites the whole file at once. Unity keeps changes in memory until Save or
        /// quit.
        /// </summary>
        static void Set(string key, object value) { Store[key] = value; Save(); }
        static T Get<T>(string key, T defaultValue) { object v; return Store.TryGetValue(key, out v) && v is T ? (T)v : defaultValue; }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static bool HasKey(string key) { return Store.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Store.Remove(key)) Save(); }
        public static void DeleteAll() { Store.Clear(); Save(); }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllLines(File, Store.Select(p => (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + Encode(p.Key) + "\t"
                + Encode(Convert.ToString(p.Value, CultureInfo.InvariantCulture))));
        }
    }
}
