/*
 * Moves settings from the legacy Xamarin.Forms property store into CoreRun, and does so once per
 * install. Initialize is guarded by the CoreRunMigrationChecked flag. When the legacy store file
 * exists, Initialize reads Application.Current.Properties and hands them to Work_Cache, which
 * sorts the entries into the static dictionaries below and folds push and login settings into
 * App_Cache_Data. Initialize then renames and converts legacy keys, saves each entry whose type
 * fits the defaults, empties the old properties and deletes the file. Of the dictionaries, only
 * App_Cache_Data is written on to CoreRun here.
 */
using PrivaLix.config;
using PrivaLix.db;
using PrivaLix.debug;
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace PrivaLix
{
    // Migrates old Cache to new Cache

    public class CoreRunMigration
    {
        /// <summary>
        /// Name of the legacy store file in the application's isolated storage. Its presence is
        /// what starts the conversion, and it is deleted once handled.
        /// </summary>
        private const string PropertyStoreFile = "PropertyStore.forms";
        /// <summary>
        /// Collects every legacy key that has no dedicated dictionary, plus the push and login
        /// values that Work_Cache copies in. Initialize saves each surviving entry from here into
        /// CoreRun.
        /// </summary>
        public static Dictionary<string, object> App_Cache_Data { get; set; } = new Dictionary<string, object>();
        /// <summary>
        /// This dictionary and the public ones that follow are each replaced whole, not merged,
        /// when a legacy key contains their name. The replacement comes from deserializing that
        /// entry's JSON. They start empty so lookups still work when no such key exists.
        /// </summary>
        public static Dictionary<string, Dictionary<string, int>> Sync_Temp { get; set; } = new Dictionary<string, Dictionary<string, int>>();
        public static Dictionary<string, object> Login_Cache { get; set; } = new Dictionary<string, object>();
        /// <summary>
        /// App_Push_Data and Login_Setting are private staging areas. Work_Cache copies chosen keys
        /// from them into App_Cache_Data and then resets them to empty.
        /// </summary>
        static Dictionary<string, object> App_Push_Data { get; set; } = new Dictionary<string, object>();
        static Dictionary<string, object> Login_Setting { get; set; } = new Dictionary<string, object>();
        public static Dictionary<int, Dictionary<string, object>> Notification_List { get; set; } = new Dictionary<int, Dictionary<string, object>>();

        static List<Dictionary<string, object>> App_Ads_List { get; set; } = new List<Dictionary<string, object>>();

        public static async Task Initialize()
        {
            CorePerformance.Track(MethodInfo.GetCurrentMethod().DeclaringType.ToString() + " Initialize");

            // The flag is saved only at the end of the try block, so a run that throws is retried
            // on the next start. When no legacy file exists, the run skips straight to saving the
            // flag, so the check is not repeated.
            if (!CoreRun.Get<bool>("CoreRunMigrationChecked", false))
            {
                try
                {
                    if (IsolatedStorageFile.GetUserStoreForApplication().FileExists(CoreRunMigration.PropertyStoreFile))
                    {
                        //Stat

                        String Stat_To_Clean = CoreClock.getDateUS(CoreClock.DateTimeNow(CoreClock.Clock_Format_Local), CoreClock.Clock_Format_Local);
                        // Removes today's New_App_Install stat row, keyed by the local date in US
                        // format, and only when the database reports itself usable.
                        if (CoreDB.CoreDB_Property.DB_Is_Perfect)
                        {
                            CoreDB.Execute("delete from stat_sync where Stat_Sync_Date_US=? and Stat_Sync_Field='New_App_Install'", Stat_To_Clean);
                        }

                        if (CoreRun.Stat_Sync_Temp.Count > 0) { CoreRun.Stat_Sync_Temp.Clear(); } // Important to clean, otherwise there are duplicates

                        //Property

                        CorePerformance.Track(MethodInfo.GetCurrentMethod().DeclaringType.ToString() + " Get_Cache");
                        IDictionary<string, object> Old_Cache = Application.Current.Properties;
                        CorePerformance.Track(MethodInfo.GetCurrentMethod().DeclaringType.ToString() + " Get_Cache", false);

                        // An empty property set skips all conversion but still reaches the file
                        // deletion and the flag save.
                        if (Application.Current.Properties.Count() > 0)
                        {
                            Work_Cache(Old_Cache);

                            //Old bugs

                            if (CoreRunMigration.App_Cache_Data.ContainsKey("App_Version_Now"))
                            {
                                CorePerformance.Track(MethodInfo.GetCurrentMethod().DeclaringType.ToString() + " App_Version_Now");
                                // The stored version is unboxed as int. If it is older than
                                // CoreConfig.APP_Version it is raised to that value; an equal or
                                // newer value is kept.
                                if ((int)CoreRunMigration.App_Cache_Data["App_Version_Now"] < CoreConfig.APP_Version)
                                {
                                    CoreLog.debug("CoreRunMigration.new version install old " + CoreRunMigration.App_Cache_Data["App_Version_Now"]?.ToString() + " new " + CoreConfig.APP_Version.ToString());
                                    CoreRunMigration.App_Cache_Data["App_Version_Now"] = CoreConfig.APP_Version;
                                }
                                CorePerformance.Track(MethodInfo.GetCurrentMethod().DeclaringType.ToString() + " App_Version_Now", false);
                            }

                            CorePerformance.Track(MethodInfo.GetCurrentMethod().DeclaringType.ToString() + " old bugs");

                            if (CoreRunMigration.App_Push_Data.ContainsKey("Firebase_UID"))
                            {
                                CoreRunMigration.App_Push_Data["Notification_UID_Hash"] = CoreRunMigration.App_Push_Data["Firebase_UID"]; CoreRunMigration.App_Push_Data.Remove("Firebase_UID");
                            }

                            // A legacy microtimestamp becomes First_Start_Timestamp by integer
                            // division, for example 1500000000123 / 1000 = 1500000000, and the old
                            // key is dropped. A value equal to the REMOVE_IT_NOW marker is left
                            // untouched.
                            if (CoreRunMigration.App_Cache_Data.ContainsKey("First_Start_Microtimestamp") && CoreRunMigration.App_Cache_Data["First_Start_Microtimestamp"].ToString() != "REMOVE_IT_NOW")
                            {
                                CoreRunMigration.App_Cache_Data["First_Start_Timestamp"] = (long)CoreRunMigration.App_Cache_Data["First_Start_Microtimestamp"] / 1000; CoreRunMigration.App_Cache_Data.Remove("First_Start_Microtimestamp");
                            }
                        
                            if (CoreRunMigration.App_Cache_Data.ContainsKey("First_Start_Timestamp") && CoreRunMigration.App_Cache_Data["First_Start_Timestamp"].ToString() != "REMOVE_IT_NOW")
                            {
                            	// Convert Microtimestamps in Timestamps
                                int Timestamp_Length = CoreRunMigration.App_Cache_Data["First_Start_Timestamp"].ToString().Length;

                                // Values longer than 10 characters lose their last three. For
                                // example, "1500000000123" (13 characters) becomes 1500000000.
                                // Remove cuts exactly three, so a 16-digit value would still keep
                                // 13.
                                if (Timestamp_Length > 10) {
                                    CoreRunMigration.App_Cache_Data["First_Start_Timestamp"] = Int64.Parse(CoreRunMigration.App_Cache_Data["First_Start_Timestamp"].ToString().Remove(Timestamp_Length - 3));
                                }

                                // If no cut happened, the value keeps its original boxed type, so
                                // it is converted rather than unboxed.
                                CoreRunMigration.App_Cache_Data["First_Start_DateTime"] = CoreClock.ToDateTimeCorrect(Convert.ToInt64(CoreRunMigration.App_Cache_Data["First_Start_Timestamp"]), CoreClock.Clock_Format_UTC); CoreRunMigration.App_Cache_Data.Remove("First_Start_Timestamp");
                            }

                            // Covers a First_Start_DateTime that is still numeric rather than a
                            // date. It gets the same three-character trim and is converted in
                            // place with the UTC clock format. A value that is already a date
                            // fails the IsNum check and stays as it is.
                            if (CoreRunMigration.App_Cache_Data.ContainsKey("First_Start_DateTime") && CoreValue.IsNum(CoreRunMigration.App_Cache_Data["First_Start_DateTime"]))
                            {
                                // Convert Microtimestamps in Timestamps
                                int Timestamp_Length = CoreRunMigration.App_Cache_Data["First_Start_DateTime"].ToString().Length;
                                if (Timestamp_Length > 10) {
                                    CoreRunMigration.App_Cache_Data["First_Start_DateTime"] = Int64.Parse(CoreRunMigration.App_Cache_Data["First_Start_DateTime"].ToString().Remove(Timestamp_Length - 3));
                                }
                                CoreRunMigration.App_Cache_Data["First_Start_DateTime"] = CoreClock.ToDateTimeCorrect(Convert.ToInt64(CoreRunMigration.App_Cache_Data["First_Start_DateTime"]), CoreClock.Clock_Format_UTC);
                            }

                            // Each rename moves the value to the new key and removes the old one,
                            // so a repeated pass finds nothing left to rename.
                            if (CoreRunMigration.App_Cache_Data.ContainsKey("Notification_Show_Vibrate"))
                            {
                                CoreRunMigration.App_Cache_Data["Notification_Vibrate"] = CoreRunMigration.App_Cache_Data["Notification_Show_Vibrate"];
                                CoreRunMigration.App_Cache_Data.Remove("Notification_Show_Vibrate");
                            }

                            if (CoreRunMigration.App_Cache_Data.ContainsKey("Notification_Show_LED"))
                            {
                                CoreRunMigration.App_Cache_Data["Notification_LED"] = CoreRunMigration.App_Cache_Data["Notification_Show_LED"];
                                CoreRunMigration.App_Cache_Data.Remove("Notification_Show_LED");
                            }

                            // User_ID is normalized to an int: blank becomes 0 and "42" becomes
                            // 42. A non-numeric value makes int.Parse throw. That exception lands
                            // in the catch below, which leaves the checked flag unset.
                            if (CoreRunMigration.App_Cache_Data.ContainsKey("User_ID"))
                            {
                                if (string.IsNullOrWhiteSpace(CoreRunMigration.App_Cache_Data["User_ID"].ToString()))
                                {
                                    CoreRunMigration.App_Cache_Data["User_ID"] = 0;
                                }
                                CoreRunMigration.App_Cache_Data["User_ID"] = int.Parse(CoreRunMigration.App_Cache_Data["User_ID"].ToString());
                            }

                            // Unlike the renames above, Notification_UID is copied to
                            // Notification_UID_Hash and also kept, so both keys go on to be saved.
                            if (CoreRunMigration.App_Cache_Data.ContainsKey("Notification_UID"))
                            {
                                CoreRunMigration.App_Cache_Data["Notification_UID_Hash"] = CoreRunMigration.App_Cache_Data["Notification_UID"];
                            }

                            CorePerformance.Track(MethodInfo.GetCurrentMethod().DeclaringType.ToString() + " old bugs", false);

                            //Save

                            foreach (KeyValuePair<string, object> Old_Value in CoreRunMigration.App_Cache_Data)
                            {
                                // An entry is saved unless it is a blank string, or a default in
                                // App_Cache_Default or Core_Cache_Default holds a value of a
                                // different runtime type. For example, a stored string "1" next to
                                // an int default is skipped.
                                bool Move_To_New = true;
                                string Old_Key = Old_Value.Key;
                                object Old_Data = Old_Value.Value;
                                CoreLog.debug(MethodInfo.GetCurrentMethod().DeclaringType.ToString() + " migrated " + Old_Key + " with value " + Old_Data);

                                // Klassentyp ist anders als in der Initialize

                                if (CoreConfig.App_Cache_Default.ContainsKey(Old_Key) && CoreConfig.App_Cache_Default[Old_Key].GetType() != Old_Data.GetType())
                                {
                                    Move_To_New = false;
                                }

                                if (CoreConfig.Core_Cache_Default.ContainsKey(Old_Key) && CoreConfig.Core_Cache_Default[Old_Key].GetType() != Old_Data.GetType())
                                {
                                    Move_To_New = false;
                                }

                                if (Old_Data.GetType() == typeof(string))
                                {
                                    if (string.IsNullOrWhiteSpace((string)Old_Data))
                                    {
                                        Move_To_New = false;
                                    }
                                }        
                                
                                // Platz machen von alt auf neu

                                if (Move_To_New)
                                {
                                    // Saved under its own runtime type, so ints stay ints and the
                                    // DateTime values built above stay DateTime.
                                    CoreRun.SaveType(Old_Key, Old_Data, Old_Data.GetType(), true);
                                }
                            }
                            // Clearing and saving the old properties keeps the migrated values
                            // from being read again. The write is awaited, so it is done before
                            // the file is deleted below.
                            Application.Current.Properties.Clear();
                            await Application.Current.SavePropertiesAsync();
                        }

                        // Altes Cache löschen muss immer sein

                        IsolatedStorageFile.GetUserStoreForApplication().DeleteFile(CoreRunMigration.PropertyStoreFile);
                    }
                    CoreRun.Save<bool>("CoreRunMigrationChecked", true);
                }
                catch (Exception ex)
                {
                    // Errors are reported and swallowed, so Initialize always completes normally
                    // for its caller.
                    CoreExceptionHandler.SentryCoreB7Exception(ex);
                }
            }

            CorePerformance.Track(MethodInfo.GetCurrentMethod().DeclaringType.ToString() + " Initialize", false);
        }

        /// <summary>
        /// Sorts legacy properties by key substring, not by exact match, and the first branch whose
        /// name the key contains wins. A key containing both App_Push_Data and Login_Cache
        /// therefore goes only to App_Push_Data. Error log keys and keys containing App_Cache_Data
        /// are dropped. All other entries are copied unchanged into App_Cache_Data, overwriting
        /// same-named keys.
        /// </summary>
        public static void Work_Cache(IDictionary<string, object> Dictionary_To_Work)
        {
            CorePerformance.Track(MethodInfo.GetCurrentMethod().DeclaringType.ToString() + " " + MethodInfo.GetCurrentMethod().Name);

            // An empty input skips the loop and also the push and login mapping below.
            if (Dictionary_To_Work.Count() > 0)
            {
                foreach (KeyValuePair<String, Object> Found_Data in Dictionary_To_Work)
                {
                    string Found_Key = Found_Data.Key;

                    CorePerformance.Track(MethodInfo.GetCurrentMethod().DeclaringType.ToString() + " " + MethodInfo.GetCurrentMethod().Name + " " + Found_Key);

                    if (Found_Key.Contains("App_Push_Data"))
                    {
                        // Structured entries hold JSON text, read through ToString. A value that
                        // does not parse makes the deserializer throw, which ends up in
                        // Initialize's catch.
                        App_Push_Data = CoreCoding.DeserializeFromJson<Dictionary<string, object>>(Found_Data.Value.ToString());
                    }
                    else if (Found_Key.Contains("Sync_Temp"))
                    {
                        Sync_Temp = CoreCoding.DeserializeFromJson<Dictionary<string, Dictionary<string, int>>>(Found_Data.Value.ToString());
                    } 
                    else if (Found_Key.Contains("Login_Setting"))
                    {
                        Login_Setting = CoreCoding.DeserializeFromJson<Dictionary<string, object>>(Found_Data.Value.ToString());
                    }
                    else if (Found_Key.Contains("Login_Cache"))
                    {
                        Login_Cache = CoreCoding.DeserializeFromJson<Dictionary<string, object>>(Found_Data.Value.ToString());
                    }
                    else if (Found_Key.Contains("App_Ads_List"))
                    {
                        App_Ads_List = CoreCoding.DeserializeFromJson<List<Dictionary<string, object>>>(Found_Data.Value.ToString());
                    }
                    else if (Found_Key.Contains("Notification_List"))
                    {
                        Notification_List = CoreCoding.DeserializeFromJson<Dictionary<int, Dictionary<string, object>>>(Found_Data.Value.ToString());
                    }
                    else if (!Found_Key.Contains("Error_Log_List") && !Found_Key.Contains("Errorlog_List") && !Found_Key.Contains("App_Cache_Data"))
                    {
                        CoreRunMigration.App_Cache_Data[Found_Data.Key] = Found_Data.Value;
                    }

                    CorePerformance.Track(MethodInfo.GetCurrentMethod().DeclaringType.ToString() + " " + MethodInfo.GetCurrentMethod().Name + " " + Found_Key, false);

                    // Log for debug

                    CoreLog.debug("CoreRunMigration.App_Cache_Data to work " + Found_Data.Key + ": " + Found_Data.Value.ToString());
                }

                //Change App_Push_Data

                if (App_Push_Data.Count > 0)
                {
                    // Only these push keys are carried over, the legacy Firebase_UID as the
                    // UID hash. The rest of the block is discarded.
                    if (App_Push_Data.ContainsKey("Notification_Last_Sync_DateTime"))
                    {
                        CoreRunMigration.App_Cache_Data["Notification_Last_Sync_DateTime"] = App_Push_Data["Notification_Last_Sync_DateTime"];
                    }
                    if (App_Push_Data.ContainsKey("Notification_UID"))
                    {
                        CoreRunMigration.App_Cache_Data["Notification_UID"] = App_Push_Data["Notification_UID"];
                    }
                    if (App_Push_Data.ContainsKey("Firebase_UID"))
                    {
                        CoreRunMigration.App_Cache_Data["Notification_UID_Hash"] = App_Push_Data["Firebase_UID"];
                    }
                    App_Push_Data = new Dictionary<string, object>(); // ACHTUNG - Wichtig for Abstesten sonst immer new Key
                }

                // Change Login_Setting

                if (Login_Setting.Count > 0)
                {
                    // The login values are applied after the loop, so they overwrite any
                    // same-named top-level keys copied earlier. User_Last_List_Sync is stored
                    // under the new name User_Last_List_Sync_DateTime.
                    if (Login_Setting.ContainsKey("User_ID"))
                    {
                        CoreRunMigration.App_Cache_Data["User_ID"] = Login_Setting["User_ID"];
                    }

                    if (Login_Setting.ContainsKey("User_Login"))
                    {
                        CoreRunMigration.App_Cache_Data["User_Login"] = Login_Setting["User_Login"];
                    }

                    if (Login_Setting.ContainsKey("User_Login_Hash"))
                    {
                        CoreRunMigration.App_Cache_Data["User_Login_Hash"] = Login_Setting["User_Login_Hash"];
                    }

                    if (Login_Setting.ContainsKey("User_Last_List_Sync"))
                    {
                        CoreRunMigration.App_Cache_Data["User_Last_List_Sync_DateTime"] = Login_Setting["User_Last_List_Sync"];
                    }

                    Login_Setting = new Dictionary<string, object>(); // ACHTUNG - Wichtig for Abstesten sonst immer new Key
                }
            }

            CorePerformance.Track(MethodInfo.GetCurrentMethod().DeclaringType.ToString() + " " + MethodInfo.GetCurrentMethod().Name, false);
        }
    }
}
