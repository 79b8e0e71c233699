using System;
using System.Collections.Generic;
using System.Globalization;
using PrivaLix.config;
using PrivaLix.debug;
using PrivaLix.helper;

namespace PrivaLix
{
    /// <summary>
    /// The app's settings store over the device preferences. A stored value wins; otherwise the
    /// caller's default, then CoreConfig.App_Cache_Default, then CoreConfig.Core_Cache_Default.
    /// </summary>
    public class CoreRun
    {
        public static bool Started = false;
        public static bool Debug_Device = false;
        public static bool Internet_Is_Useable = false;
        public static string Language = "";
        /// <summary>
        /// Stats counted before the database is ready; written to stat_sync once it is.
        /// </summary>
        public static List<db.table_stat_sync> Stat_Sync_Temp = new List<db.table_stat_sync>();

        public CoreRun()
        {
            Started = true;

            if (!CorePreferences.ContainsKey("First_Start_DateTime"))
            {
                SaveType("First_Start_DateTime", DateTime.UtcNow, typeof(DateTime), false);
                Call_Stats("New_App_Install");
            }

            Language_Change(Get<string>("Language_Selected", null, false));

            CoreDB.CoreDB_Property.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "DB_Is_Perfect" && CoreDB.CoreDB_Property.DB_Is_Perfect)
                {
                    Write_Stat_Sync_Temp();
                }
            };
        }

        public static T Get<T>(string Key, object Default_Value = null, bool Log_Debug = true)
        {
            try
            {
                if (CorePreferences.ContainsKey(Key))
                {
                    return (T)CorePreferences.Get(Key, typeof(T));
                }

                object Value = Default_Value;
                if (Value == null && CoreConfig.App_Cache_Default != null) { CoreConfig.App_Cache_Default.TryGetValue(Key, out Value); }
                if (Value == null && CoreConfig.Core_Cache_Default != null) { CoreConfig.Core_Cache_Default.TryGetValue(Key, out Value); }

                if (Value != null)
                {
                    return (T)Convert.ChangeType(Value, typeof(T), CultureInfo.InvariantCulture);
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }

            if (Log_Debug) { CoreLog.debug("CoreRun Get no value for " + Key, false); }
            return typeof(T) == typeof(string) ? (T)(object)"" : default(T);
        }

        /// <summary>
        /// For callers that pick the type at run time through reflection.
        /// </summary>
        public static T GetReflection<T>(string Key)
        {
            return Get<T>(Key, null, false);
        }

        public static void Save<T>(string Key, object Value)
        {
            SaveType(Key, Value, typeof(T), true);
        }

        public static void Save(string Key, object Value)
        {
            SaveType(Key, Value, Value?.GetType() ?? typeof(string), true);
        }

        /// <summary>
        /// A user change of a synced key stamps "&lt;key&gt;_Last_ED_DT", which CoreUserSync compares
        /// with the last sync; values that come from a sync pass false and are not sent back.
        /// </summary>
        public static void SaveType(string Key, object Value, Type T, bool User_Sync_Change)
        {
            CorePreferences.Set(Key, Value, T);
            if (User_Sync_Change && CoreUserConfig.User_App_Cache_Sync_Possible.ContainsKey(Key))
            {
                CorePreferences.Set(Key + "_Last_ED_DT", DateTime.UtcNow, typeof(DateTime));
            }
        }

        /// <summary>
        /// Sets the culture that the resources and the Translator use.
        /// </summary>
        public static void Language_Change(string Language_Key)
        {
            if (string.IsNullOrWhiteSpace(Language_Key)) { Language_Key = CoreConfig.Language_Fallback; }
            Language = Language_Key;
            try
            {
                CultureInfo Culture = new CultureInfo(Language_Key);
                CultureInfo.DefaultThreadCurrentUICulture = Culture;
                CultureInfo.CurrentUICulture = Culture;
            }
            catch (CultureNotFoundException ex)
            {
                CoreLog.debug("CoreRun Language_Change unknown culture " + Language_Key);
            }
            Translator.Change_Language(Language_Key);
        }

        /// <summary>
        /// Counts one event for today in stat_sync; CoreAPP_API sends the rows with its next post.
        /// </summary>
        public static void Call_Stats(string Stat_Field)
        {
            lock (Stat_Sync_Temp)
            {
                Stat_Sync_Temp.Add(new db.table_stat_sync
                {
                    Stat_Sync_Date_US = CoreClock.getDateUS(CoreClock.DateTimeNow(CoreClock.Clock_Format_Local), CoreClock.Clock_Format_Local),
                    Stat_Sync_Field = Stat_Field,
                    Stat_Sync_Count = 1
                });
            }
            if (CoreDB.CoreDB_Property.DB_Is_Perfect)
            {
                Write_Stat_Sync_Temp();
            }
        }

        private static void Write_Stat_Sync_Temp()
        {
            try
            {
                lock (Stat_Sync_Temp)
                {
                    foreach (db.table_stat_sync Stat in Stat_Sync_Temp)
                    {
                        CoreDB.Insert(Stat);
                    }
                    Stat_Sync_Temp.Clear();
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }
        }
    }
}
