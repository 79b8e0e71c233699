using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Plugin.FirebasePushNotification;

namespace PrivaLix.Resources.B7
{
    // The data sources of pageDebug_Cache. Each member reads the live values: preferences through
    // CoreRun and CorePreferences, assemblies through CoreMaster and topics through the push
    // service.

    public static class Constants
    {
        /// <summary>
        /// Which section of pageDebug_Cache ReloadData fills.
        /// </summary>
        public enum Reload
        {
            Reload_Main,
            Reload_Ads,
            Reload_Parameters,
        }
    }

    public class InfoForDebug
    {
        /// <summary>
        /// One "name version" line per core assembly found by CoreMaster.GetB7Assembly.
        /// </summary>
        public string Assamblies
        {
            get
            {
                return string.Join(Environment.NewLine, CoreMaster.GetB7Assembly().Select(Entry => Entry.Key + " " + Entry.Value));
            }
        }
    }

    public static class Engine
    {
        public static class Models
        {
            /// <summary>
            /// One preference row of the debug list (Cache_Key, Cache_Value, Cache_Type).
            /// </summary>
            public class Small_Buffer_Cache : PrivaLix.viewmodel.viewmodelCache
            {
            }
        }

        public static class AppSettings
        {
            public static class Helper
            {
                public static string Cache_MDID
                {
                    get { return CoreRun.Get<int>("Mobile_Device_ID", null, false).ToString(); }
                }

                public static string Cache_First_Start
                {
                    get { return Date_Text("First_Start_DateTime"); }
                }

                public static string Cache_Lang
                {
                    get { return CoreRun.Get<string>("Language_Selected", null, false); }
                }

                /// <summary>
                /// The push topics this device is subscribed to, comma separated.
                /// </summary>
                public static string Cache_Topic
                {
                    get { return string.Join(", ", CrossFirebasePushNotification.Current.SubscribedTopics); }
                }
            }
        }

        public static class Engine_Cache
        {
            /// <summary>
            /// Every stored preference, sorted by key.
            /// </summary>
            public static Task<List<Models.Small_Buffer_Cache>> Get_All_Small_Buffer_Cache()
            {
                return Task.Run(() => CorePreferences.GetAll()
                    .OrderBy(Entry => Entry.Key, StringComparer.OrdinalIgnoreCase)
                    .Select(Entry => new Models.Small_Buffer_Cache
                    {
                        Cache_Key = Entry.Key,
                        Cache_Value = Value_Text(Entry.Value),
                        Cache_Type = Entry.Value?.GetType().Name ?? "",
                    })
                    .ToList());
            }
        }

        internal static string Value_Text(object Value)
        {
            if (Value is DateTime Date)
            {
                return CoreClock.getSyncDateTime(Date);
            }
            return Convert.ToString(Value, CultureInfo.InvariantCulture) ?? "";
        }

        /// <summary>
        /// The stored date of Key, or "" when the key was never saved.
        /// </summary>
        internal static string Date_Text(string Key)
        {
            return CorePreferences.ContainsKey(Key) ? CoreClock.getSyncDateTime(CoreRun.Get<DateTime>(Key, null, false)) : "";
        }
    }

    public static class Ad_Manager
    {
        public static class Ad_Helper
        {
            /// <summary>
            /// Last-shown time of each prompt layer and of the interstitial (the keys that
            /// CoreLayer_Manager checks), each with how long ago: days for the layers, hours for
            /// the interstitial, the units CoreLayer_Manager's delays use. "" when never shown.
            /// </summary>
            public static void Get_All_Buffer_For_Debug(out string app_rating, out string app_rating_ago, out string user_reg, out string user_reg_ago,
                out string facebook, out string facebook_ago, out string app_recommendations, out string app_recommendations_ago, out string interstitial, out string interstitial_ago)
            {
                Layer_Time("App_Rating_Layer_Last_DateTime", false, out app_rating, out app_rating_ago);
                Layer_Time("User_Reg_Layer_Last_DateTime", false, out user_reg, out user_reg_ago);
                Layer_Time("Facebook_Layer_Last_DateTime", false, out facebook, out facebook_ago);
                Layer_Time("App_Recommendations_Layer_Last_DateTime", false, out app_recommendations, out app_recommendations_ago);
                Layer_Time("Interstitial_Last_DateTime", true, out interstitial, out interstitial_ago);
            }

            private static void Layer_Time(string Key, bool In_Hours, out string Shown, out string Ago)
            {
                Shown = Engine.Date_Text(Key);
                Ago = "";
                if (Shown != "")
                {
                    DateTime Last = CoreRun.Get<DateTime>(Key, null, false);
                    Ago = In_Hours
                        ? CoreClock.getHoursDiffs(Last, CoreClock.Clock_Format_UTC) + " h"
                        : CoreClock.getDaysDiffs(Last, CoreClock.Clock_Format_UTC) + " d";
                }
            }
        }
    }
}
