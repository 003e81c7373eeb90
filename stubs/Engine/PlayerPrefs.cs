// Stand-in for Unity's engine: PlayerPrefs, kept in memory and in a JSON file under
// Application.persistentDataPath so data lasts from one start to the next.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Key/value store. Every value is kept as text tagged with its kind ("i:", "s:");
    /// the file is written on every Set and Save, and read by Engine.Reset.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values = new Dictionary<string, string>();

        static string FilePath
        {
            get { return string.IsNullOrEmpty(Application.persistentDataPath) ? null : Path.Combine(Application.persistentDataPath, "playerprefs.json"); }
        }

        internal static void Load()
        {
            string path = FilePath;
            values = path != null && File.Exists(path)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
                : new Dictionary<string, string>();
        }

        public static void Save()
        {
            string path = FilePath;
            if (path != null) File.WriteAllText(path, JsonSerializer.Serialize(values));
        }

        static string Get(string _key, string _kind)
        {
            string v;
            return values.TryGetValue(_key, out v) && v.StartsWith(_kind) ? v.Substring(2) : null;
        }

        static void Set(string _key, string _value)
        {
            values[_key] = _value;
            Save();
        }

        public static int GetInt(string _key) { return GetInt(_key, 0); }

        public static int GetInt(string _key, int _defaultValue)
        {
            string v = Get(_key, "i:");
            return v == null ? _defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
        }

        public static void SetInt(string _key, int _value)
        {
            Set(_key, "i:" + _value.ToString(CultureInfo.InvariantCulture));
        }

        public static string GetString(string _key) { return GetString(_key, ""); }

        public static string GetString(string _key, string _defaultValue)
        {
            return Get(_key, "s:") ?? _defaultValue;
        }

        public static void SetString(string _key, string _value)
        {
            Set(_key, "s:" + _value);
        }

        public static bool HasKey(string _key)
        {
            return values.ContainsKey(_key);
        }
    }
}
