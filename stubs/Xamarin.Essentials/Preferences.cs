// Stand-in for Xamarin.Essentials.Preferences: typed key/value settings kept in a JSON file
// (preferences.json) in FileSystem.AppDataDirectory; every change is written through at once,
// so a restarted process reads the same values back.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        static readonly object gate = new object();
        static Dictionary<string, Stored> values;
        static string loadedFrom;

        /// <summary>One stored value: its type name and its invariant text.</summary>
        sealed class Stored
        {
            public string Type { get; set; }
            public string Value { get; set; }
        }

        /// <summary>The file the preferences live in.</summary>
        public static string FilePath => Path.Combine(FileSystem.AppDataDirectory, "preferences.json");

        public static bool ContainsKey(string key) { lock (gate) return Load().ContainsKey(key); }

        public static void Remove(string key)
        {
            lock (gate) { if (Load().Remove(key)) Save(); }
        }

        public static void Clear()
        {
            lock (gate) { Load().Clear(); Save(); }
        }

        /// <summary>
        /// Only the default store exists here. The library's overloads that take a sharedName
        /// argument to pick a named store are absent, so every key shares the one preferences.json.
        /// </summary>
        public static string Get(string key, string defaultValue) => Read(key, defaultValue);
        public static bool Get(string key, bool defaultValue) => Read(key, defaultValue);
        public static int Get(string key, int defaultValue) => Read(key, defaultValue);
        public static long Get(string key, long defaultValue) => Read(key, defaultValue);
        public static double Get(string key, double defaultValue) => Read(key, defaultValue);
        public static float Get(string key, float defaultValue) => Read(key, defaultValue);
        public static DateTime Get(string key, DateTime defaultValue) => Read(key, defaultValue);

        public static void Set(string key, string value) => Write(key, value);
        public static void Set(string key, bool value) => Write(key, value);
        public static void Set(string key, int value) => Write(key, value);
        public static void Set(string key, long value) => Write(key, value);
        public static void Set(string key, double value) => Write(key, value);
        public static void Set(string key, float value) => Write(key, value);
        public static void Set(string key, DateTime value) => Write(key, value);

        static T Read<T>(string key, T defaultValue)
        {
            lock (gate)
            {
                if (key == null || !Load().TryGetValue(key, out var s)) return defaultValue;
                if (s.Type == "null") return defaultValue;
                try
                {
                    object v = Parse(s);
                    if (v is T t) return t;
                    // Stored as another type: convert where it makes sense, else the default.
                    if (typeof(T) == typeof(DateTime) || v is DateTime) return defaultValue;
                    return (T)Convert.ChangeType(v, typeof(T), CultureInfo.InvariantCulture);
                }
                catch (Exception) { return defaultValue; }
            }
        }

        static void Write(string key, object value)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            lock (gate)
            {
                // As on Android, setting a null string removes the key.
                if (value == null) Load().Remove(key);
                else Load()[key] = Format(value);
                Save();
            }
        }

        static Stored Format(object v)
        {
            var ci = CultureInfo.InvariantCulture;
            switch (v)
            {
                case string s: return new Stored { Type = "string", Value = s };
                case bool b: return new Stored { Type = "bool", Value = b ? "true" : "false" };
                case int i: return new Stored { Type = "int", Value = i.ToString(ci) };
                case long l: return new Stored { Type = "long", Value = l.ToString(ci) };
                case double d: return new Stored { Type = "double", Value = d.ToString("R", ci) };
                case float f: return new Stored { Type = "float", Value = f.ToString("R", ci) };
                case DateTime dt: return new Stored { Type = "DateTime", Value = dt.ToBinary().ToString(ci) };
                default: throw new NotSupportedException("Preferences cannot store " + v.GetType());
            }
        }

        static object Parse(Stored s)
        {
            var ci = CultureInfo.InvariantCulture;
            switch (s.Type)
            {
                case "string": return s.Value;
                case "bool": return s.Value == "true";
                case "int": return int.Parse(s.Value, ci);
                case "long": return long.Parse(s.Value, ci);
                case "double": return double.Parse(s.Value, ci);
                case "float": return float.Parse(s.Value, ci);
                case "DateTime": return DateTime.FromBinary(long.Parse(s.Value, ci));
                default: return null;
            }
        }

        /// <summary>Reads the file on first use, and again when the data folder has changed.</summary>
        static Dictionary<string, Stored> Load()
        {
            var path = FilePath;
            // The dictionary is read again whenever FilePath now points into another folder, for
            // example after ELRITO_DATA_DIR changes. On Android, by contrast, the preferences stay
            // in one fixed file per app.
            if (values != null && loadedFrom == path) return values;
            values = new Dictionary<string, Stored>();
            loadedFrom = path;
            if (File.Exists(path))
            {
                var text = File.ReadAllText(path);
                if (!string.IsNullOrWhiteSpace(text))
                    values = JsonSerializer.Deserialize<Dictionary<string, Stored>>(text) ?? values;
            }
            return values;
        }

        static void Save()
        {
            var path = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var tmp = path + ".tmp";
            File.WriteAllText(tmp, JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true }));
            File.Move(tmp, path, true);
        }
    }
}
