/*
 * Static, writable notification settings that any code can read or replace: two list version
 * counters, the Android icon and colours, three lists of reminder types, and ids named Global,
 * Advertise and DEBUG.
 */
using System.Collections.Generic;

namespace PrivaLix.config
{
    /// <summary>
    /// Push and local notification settings: topics, icon, colours and the reminder types.
    /// </summary>
    public static class CorePushConfig
    {
        /// <summary>
        /// The App counter starts at 0 and the Core counter at 1; both can be raised separately.
        /// </summary>
        public static int App_Notification_List_Version_Now = 0;
        public static int Core_Notification_List_Version_Now = 1;

        public static string Notification_Icon = "";
        public static int Notification_Color = 0;
        public static int Notification_LED_Color = 0;

        /// <summary>
        /// All three lists start empty, so they hold nothing until other code fills them.
        /// </summary>
        public static List<string> Notification_Type_Possible_List = new List<string>();
        public static List<string> Notification_Type_Prefilled_List = new List<string>();
        public static List<string> Notification_Type_With_Interval_List = new List<string>();

        public static string Notification_ID_Global = "Global";
        public static string Notification_ID_Advertise = "Advertise";
        public static string Notification_ID_DEBUG = "DEBUG";
        /// <summary>
        /// The iOS ids hold the same strings as the shared ids above.
        /// </summary>
        public static string Notification_ID_IOS_Global = "Global";
        public static string Notification_ID_IOS_Advertise = "Advertise";
        public static string Notification_ID_IOS_DEBUG = "DEBUG";
    }
}
