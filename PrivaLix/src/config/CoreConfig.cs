/*
 * Holds the app-wide settings as mutable static fields: project identity, store names and links,
 * ad unit ids, languages, cache defaults and notification interval codes. Every field starts with
 * a core default that the project configuration replaces.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;

namespace PrivaLix.config
{
    /// <summary>
    /// App-wide configuration. The project's Config.OverwriteMaster fills it once per process;
    /// the values here are the core defaults for what the project leaves unset.
    /// </summary>
    public static class CoreConfig
    {
        public static bool Config_Is_Overwriten = false;

        public static int Operation_System = CoreDevice.Missing;
        /// <summary>
        /// Any value other than CoreDevice.iOS, including the initial Missing, reads as "Android".
        /// </summary>
        public static string Operation_System_String => Operation_System == CoreDevice.iOS ? "iOS" : "Android";

        public static int APP_Version = 0;
        public static string Project = "";
        public static string Sentry_DSN = "";
        public static string Play_Store_Name = "";
        public static string APP_Store_Name = "";
        public static string AppGallary_Store_Name = "";
        public static string APP_Website_Download_Url = "";
        public static string App_Icon = "";
        public static string Facebook_ID = "";
        public static string Facebook_Page_Url = "";
        public static string Project_Url = "";
        public static string Project_Contact_Mail = "";
        public static string Project_Impress_Url = "";
        public static string API_URL = "";
        public static string API_URL_Hash = "";
        public static string Release_URL = "";
        public static string Release_App_Hash = "";

        public static string Admob_Banner_AdUnitId_Android = "";
        public static string Admob_Interstitial_AdUnitId_Android = "";
        public static string Admob_Banner_AdUnitId_iOS = "";
        public static string Admob_Interstitial_AdUnitId_iOS = "";

        /// <summary>
        /// Static initializers run in textual order, so Core_Cache_Default below copies this value
        /// when the type loads. Changing Language_Fallback later does not update its
        /// Language_Selected default.
        /// </summary>
        public static string Language_Fallback = "en";
        /// <summary>
        /// Starts with English only, keyed by the same code as Language_Fallback.
        /// </summary>
        public static Dictionary<string, string> Language_Possible = new Dictionary<string, string>() { { "en", CoreLanguage.Lang_Name_en } };

        public static int Cache_Version_Now = 0;
        public static Dictionary<string, object> App_Cache_Default = new Dictionary<string, object>();
        /// <summary>
        /// Defaults of the keys the core itself reads; App_Cache_Default wins for a key in both.
        /// </summary>
        public static Dictionary<string, object> Core_Cache_Default = new Dictionary<string, object>()
        {
            {"User_ID", 0},
            {"User_Login", ""},
            {"User_Login_Hash", ""},
            {"Ads_Allowed_Show", true},
            {"Language_Selected", Language_Fallback},
        };

        public static Assembly Project_Assembly;
        /// <summary>
        /// Lazy, so the project's ResourceManager is built on first use, once this field has been
        /// assigned.
        /// </summary>
        public static Lazy<ResourceManager> ResourceManagerProject;

        // Codes understood by viewmodelCoreNotification_Interval and CoreClock.
        public static List<string> Notification_Interval_List = new List<string>() { "1D", "2D", "3D", "4D", "5D", "6D", "1W", "2W", "3W", "1M", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat", "Sun" };
        /// <summary>
        /// A subset of Notification_Interval_List: only the day, week and month spans, without the
        /// weekday codes.
        /// </summary>
        public static List<string> Notification_Interval_Before_List = new List<string>() { "1D", "2D", "3D", "1W", "2W", "3W", "1M" };
    }
}
