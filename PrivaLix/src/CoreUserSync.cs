/*
 * Pushes locally changed app-cache entries to the API and applies what the server sends back,
 * using a stored "User_Last_Sync_DateTime" as the mark that separates new entries from old ones.
 * Init resets that mark when the stored sync version is older than the configured one, which makes
 * the next run send every syncable entry. Start_To_Sync collects entries edited at or after the
 * mark, posts them with the mark, hands returned values to the shared run view model, and only
 * then stores the server's new mark. Two static flags make a call that arrives during a run skip
 * its post and instead request one follow-up sync when the current run ends.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using PrivaLix.config;
using PrivaLix.debug;
using PrivaLix.interfaces;
using PrivaLix.service;
using PrivaLix.viewmodel;

namespace PrivaLix
{
    public class CoreUserSync
    {
        /// <summary>
        /// True while Start_To_Sync is between its post and its cleanup; a call that sees it set
        /// does not post but sets User_Sync_Must_Sync_After_Run.
        /// </summary>
        private static bool User_Sync_Is_Running;
        /// <summary>
        /// Set by calls that arrive during a run and cleared at the end of that run. Any number of
        /// such calls collapse into a single Sync_User_Data(true) request.
        /// </summary>
        private static bool User_Sync_Must_Sync_After_Run;


        /// <summary>
        /// Only the version check runs here. Example: a stored "User_Sync_Version" of 2 with
        /// User_Sync_Version_Now of 3 resets the mark and saves 3, so the reset happens once per
        /// version step.
        /// </summary>
        public static void Init(bool Send_User_Content_To_API)
        {
            int currentVersionCode = CoreRun.Get<int>("User_Sync_Version");
            if (currentVersionCode < CoreUserConfig.User_Sync_Version_Now)
            {
                Reset_Last_DateTime();
                CoreRun.Save("User_Sync_Version", CoreUserConfig.User_Sync_Version_Now);
            }
        }

        public static DateTime Get_Last_DateTime()
        {
            return CoreRun.Get<DateTime>("User_Last_Sync_DateTime");
        }

        /// <summary>
        /// Every edit time compares as greater than or equal to DateTime.MinValue, so after this
        /// the next Get_User_App_Cache_List_To_Sync returns all entries listed in
        /// User_App_Cache_Sync_Possible.
        /// </summary>
        public static void Reset_Last_DateTime()
        {
            CoreRun.Save("User_Last_Sync_DateTime", DateTime.MinValue);
        }

        /// <summary>
        /// postMap is changed in place: the cache list, "CV", "page" and the mark are added to it.
        /// The result is empty when User_ID is not positive or when another run is in progress;
        /// otherwise it is the API response, even if Status is not "1".
        /// </summary>
        public static Dictionary<string, object> Start_To_Sync(Dictionary<string, string> postMap, bool Send_User_Content_To_API)
        {
            Dictionary<string, object> return_Value = new Dictionary<string, object>();
            if (CoreRun.Get<int>("User_ID") > 0)
            {
                CorePerformance.Track("UserB7 CoreUserSync Start_To_Sync", true);
                if (!User_Sync_Is_Running)
                {
                    User_Sync_Is_Running = true;
                    CoreLog.debug("UserB7 CoreUserSync Start_To_Sync start");

                    try
                    {
                        //  Check does we have any new entries
                        if (Send_User_Content_To_API)
                        {
                            Dictionary<string, object> App_Cache_List = Get_User_App_Cache_List_To_Sync();
                            CoreLog.debug("UserB7 CoreUserSync Start_To_Sync Get_User_App_Cache_List_To_Sync count " + App_Cache_List.Count);
                            if (App_Cache_List.Count > 0)
                            {
                                postMap["User_App_Cache_List"] = CoreCoding.SerializeToJson(App_Cache_List);
                            }
                        }

                        // With Send_User_Content_To_API on, the post happens only when postMap
                        // holds something, from the caller or the cache list. With it off, the
                        // post always happens, so server values can still arrive.
                        if (postMap.Count > 0 || !Send_User_Content_To_API)
                        {

                            // Post Values to API

                            postMap["CV"] = "2";
                            postMap["page"] = "user_sync";

                            // The current mark goes along, so the response is matched to what the
                            // device already had; CoreClock.getSyncDateTime formats it for the
                            // API.
                            postMap["User_Last_Sync_DateTime"] = CoreClock.getSyncDateTime(CoreRun.Get<DateTime>("User_Last_Sync_DateTime"));

                            return_Value = CoreAPP_API.PostJSONObjectToURL(CoreConfig.API_URL, postMap);


                            // Status is compared as text, so both a numeric 1 and the string "1"
                            // from the response count as success.
                            if (return_Value.ContainsKey("Status") && return_Value["Status"].ToString() == "1")
                            {
                                CoreLog.debug("UserB7 CoreUserSync Start_To_Sync got answer");

                                if (return_Value.ContainsKey("User_App_Cache_List"))
                                {
                                    CoreLog.debug("UserB7 CoreUserSync Sync_User_Data sync contains User_App_Cache_List");
                                    // A cast or conversion error here lands in the catch below,
                                    // before the new mark is stored.
                                    Save_User_App_Cache_From_Sync(((Newtonsoft.Json.Linq.JObject)return_Value["User_App_Cache_List"]).ToObject<Dictionary<string, object>>());
                                }

                                if (return_Value.ContainsKey("New_User_Last_Sync_DateTime"))
                                {
                                    // Stored only after a Status of "1" and the server values are
                                    // applied. A failed post keeps the old mark, so the same
                                    // entries are sent again next time.
                                    CoreRun.Save("User_Last_Sync_DateTime", DateTime.Parse(return_Value["New_User_Last_Sync_DateTime"].ToString()));
                                }

                            }

                        }
                        else
                        {
                            CoreLog.debug("UserB7 CoreUserSync Start_To_Sync nothing to sync");
                        }
                    }
                    catch (Exception ex)
                    {
                        CoreExceptionHandler.SentryCoreB7Exception(ex);
                    }

                    // Cleared after the catch, so an exception inside the run does not leave the
                    // flag set and block every later sync.
                    User_Sync_Is_Running = false;

                    // The follow-up goes through IUser_Manager rather than a direct call, so the
                    // queued request is sent with whatever that manager builds.
                    if (User_Sync_Must_Sync_After_Run)
                    {
                        CoreLog.debug("UserB7 CoreUserSync Start_To_Sync do after start");
                        User_Sync_Must_Sync_After_Run = false;
                        IUser_Manager IUser_Manager = Xamarin.Forms.DependencyService.Get<IUser_Manager>();
                        IUser_Manager.Sync_User_Data(true);
                    }
                }
                else
                {
                    if (!User_Sync_Must_Sync_After_Run)
                    {
                        CoreLog.debug("UserB7 CoreUserSync Start_To_Sync do later");
                        User_Sync_Must_Sync_After_Run = true;
                    }
                }
                CorePerformance.Track("UserB7 CoreUserSync Start_To_Sync");
            }

            return return_Value;
        }

        /// <summary>
        /// Every key listed in User_App_Cache_Sync_Possible is checked against its own
        /// "&lt;key&gt;_Last_ED_DT" time. The comparison is &gt;=, so an entry edited at exactly
        /// the mark is sent again. The result maps each new key to its current value and is empty
        /// when nothing changed.
        /// </summary>
        public static Dictionary<string, object> Get_User_App_Cache_List_To_Sync()
        {
            CoreLog.debug("UserB7 CoreUserSync Get_User_App_Cache_List_To_Sync check against" + CoreRun.Get<DateTime>("User_Last_Sync_DateTime").ToString());

            Dictionary<string, object> return_Values = new Dictionary<string, object>();
            foreach (KeyValuePair<string, Type> dic_Item in CoreUserConfig.User_App_Cache_Sync_Possible)
            {
                CoreLog.debug("UserB7 CoreUserSync Get_User_App_Cache_List_To_Sync check " + dic_Item.Key);
                if (CoreRun.Get<DateTime>(dic_Item.Key + "_Last_ED_DT") >= CoreRun.Get<DateTime>("User_Last_Sync_DateTime"))
                {
                    CoreLog.debug("UserB7 CoreUserSync Get_User_App_Cache_List_To_Sync is new " + dic_Item.Key);
                    // GetReflection takes its type as a generic argument, so the configured Type
                    // is bound at runtime with MakeGenericMethod. Invoke gets a null target, which
                    // requires a static method.
                    MethodInfo getreflection = typeof(CoreRun).GetMethod("GetReflection");
                    MethodInfo generic = getreflection.MakeGenericMethod(dic_Item.Value);
                    object returnValue = generic.Invoke(null, new object[] { dic_Item.Key });
                    return_Values.Add(dic_Item.Key, returnValue);
                }
                else
                {
                    CoreLog.debug("UserB7 CoreUserSync Get_User_App_Cache_List_To_Sync is old " + dic_Item.Key + " " + CoreRun.Get<DateTime>(dic_Item.Key + "_Last_ED_DT").ToString());
                }
            }

            return return_Values;
        }

        /// <summary>
        /// Keys from the server that are not in User_App_Cache_Sync_Possible are skipped. Accepted
        /// values are passed with their configured Type, so Set_Value_From_Sync can convert them.
        /// </summary>
        public static void Save_User_App_Cache_From_Sync(Dictionary<string, object> App_Cache_List_Return_List)
        {
            foreach (KeyValuePair<string, object> dic_Item in App_Cache_List_Return_List)
            {
                if (CoreUserConfig.User_App_Cache_Sync_Possible.ContainsKey(dic_Item.Key))
                {
                    CoreViewmodel.CoreRun_Instance.Set_Value_From_Sync(dic_Item.Key, dic_Item.Value, CoreUserConfig.User_App_Cache_Sync_Possible[dic_Item.Key]);
                }
            }
        }


    }
}
