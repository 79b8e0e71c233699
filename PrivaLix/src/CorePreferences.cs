/*
 * Wraps Xamarin.Essentials Preferences with typed get and set calls, and keeps its own index of
 * the keys it writes, because Preferences cannot enumerate them. Set stores the value under its
 * key, then records the key's type name in a JSON dictionary kept under Index_Key. GetAll walks
 * that index and reads each key still present with its recorded type. Get falls back to false,
 * zero, MinValue or "" when a key is missing.
 */
using System;
using System.Collections.Generic;
using Xamarin.Essentials;

namespace PrivaLix
{
    /// <summary>
    /// Typed access to the device preferences. Preferences cannot list their keys, so every key
    /// written here is kept with its type in an index preference, which GetAll reads back.
    /// </summary>
    public static class CorePreferences
    {
        private const string Index_Key = "CorePreferences_Index";
        /// <summary>
        /// Guards the read, change and write-back of the index, so two Set calls from this class
        /// cannot overwrite each other's entry.
        /// </summary>
        private static readonly object Index_Lock = new object();

        public static bool ContainsKey(string Key)
        {
            return Preferences.ContainsKey(Key);
        }

        public static void Set(string Key, object Value, Type T)
        {
            // Any type besides the six handled falls back to string via ToString, and T is reset
            // so that the index records System.String.
            if (T == typeof(bool)) { Preferences.Set(Key, Convert.ToBoolean(Value)); }
            else if (T == typeof(int)) { Preferences.Set(Key, Convert.ToInt32(Value)); }
            else if (T == typeof(long)) { Preferences.Set(Key, Convert.ToInt64(Value)); }
            else if (T == typeof(double)) { Preferences.Set(Key, Convert.ToDouble(Value)); }
            else if (T == typeof(float)) { Preferences.Set(Key, Convert.ToSingle(Value)); }
            else if (T == typeof(DateTime)) { Preferences.Set(Key, Convert.ToDateTime(Value)); }
            else { T = typeof(string); Preferences.Set(Key, Value?.ToString()); }

            lock (Index_Lock)
            {
                Dictionary<string, string> Index = Get_Index();
                // The index is rewritten only when the key is new or its type changed. For
                // example, saving an int and then a double under one key updates the entry once.
                if (!Index.TryGetValue(Key, out string Old_Type) || Old_Type != T.FullName)
                {
                    Index[Key] = T.FullName;
                    Preferences.Set(Index_Key, CoreCoding.SerializeToJson(Index));
                }
            }
        }

        public static object Get(string Key, Type T)
        {
            if (T == typeof(bool)) { return Preferences.Get(Key, false); }
            if (T == typeof(int)) { return Preferences.Get(Key, 0); }
            if (T == typeof(long)) { return Preferences.Get(Key, 0L); }
            if (T == typeof(double)) { return Preferences.Get(Key, 0d); }
            if (T == typeof(float)) { return Preferences.Get(Key, 0f); }
            if (T == typeof(DateTime)) { return Preferences.Get(Key, DateTime.MinValue); }
            return Preferences.Get(Key, "");
        }

        public static Dictionary<string, object> GetAll()
        {
            Dictionary<string, object> All = new Dictionary<string, object>();
            foreach (KeyValuePair<string, string> Entry in Get_Index())
            {
                if (ContainsKey(Entry.Key))
                {
                    // A type name that Type.GetType cannot resolve reads the value as a string.
                    All[Entry.Key] = Get(Entry.Key, Type.GetType(Entry.Value) ?? typeof(string));
                }
            }
            return All;
        }

        private static Dictionary<string, string> Get_Index()
        {
            string Json = Preferences.Get(Index_Key, "");
            return string.IsNullOrEmpty(Json) ? new Dictionary<string, string>() : Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(Json);
        }
    }
}
