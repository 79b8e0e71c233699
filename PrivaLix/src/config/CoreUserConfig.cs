using System;
using System.Collections.Generic;

namespace PrivaLix.config
{
    /// <summary>
    /// Account settings: what registration shows and which settings and tables take part in sync.
    /// </summary>
    public static class CoreUserConfig
    {
        public static string User_Condition_Url = "";
        public static bool User_Newsletter_Show = false;
        public static bool User_Can_Register = true;
        public static int User_Sync_Version_Now = 1;
        public static Dictionary<string, Type> User_App_Cache_Sync_Possible = new Dictionary<string, Type>();
        public static List<string> Table_List_Sync_Possible = new List<string>();
    }
}
