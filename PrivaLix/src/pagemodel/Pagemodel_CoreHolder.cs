/*
 * Holds one shared instance of each of four page models, created on the first read of its static
 * property and returned on every later read. The debug model's commands read and change the
 * holder's debug instance rather than their own, so a page should bind to the instance returned
 * here for those commands to act on the values it shows.
 */
namespace PrivaLix.pagemodel
{
    class Pagemodel_CoreHolder
    {
        /// <summary>
        /// Stays null until the first read of Pagemodel_Debug_Run, and the three fields below
        /// follow the same pattern.
        /// </summary>
        private static Pagemodel_Debug pagemodel_Debug_Run;
        public static Pagemodel_Debug Pagemodel_Debug_Run
        {
            get
            {
                if (pagemodel_Debug_Run == null)
                {
                    pagemodel_Debug_Run = new Pagemodel_Debug();
                }
                return pagemodel_Debug_Run;
            }
        }

        private static Pagemodel_User_Add pagemodel_User_Add_Run;
        public static Pagemodel_User_Add Pagemodel_User_Add_Run
        {
            get
            {
                if (pagemodel_User_Add_Run == null)
                {
                    pagemodel_User_Add_Run = new Pagemodel_User_Add();
                }
                return pagemodel_User_Add_Run;
            }
        }

        private static Pagemodel_User_Login pagemodel_User_Login_Run;
        public static Pagemodel_User_Login Pagemodel_User_Login_Run
        {
            get
            {
                if (pagemodel_User_Login_Run == null)
                {
                    pagemodel_User_Login_Run = new Pagemodel_User_Login();
                }
                return pagemodel_User_Login_Run;
            }
        }

        private static Pagemodel_User_Forgotten_Select pagemodel_User_Forgotten_Select_Run;
        public static Pagemodel_User_Forgotten_Select Pagemodel_User_Forgotten_Select_Run
        {
            get
            {
                if (pagemodel_User_Forgotten_Select_Run == null)
                {
                    pagemodel_User_Forgotten_Select_Run = new Pagemodel_User_Forgotten_Select();
                }
                return pagemodel_User_Forgotten_Select_Run;
            }
        }


    }
}
