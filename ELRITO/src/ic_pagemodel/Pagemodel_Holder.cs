/*
 * Gives each page model one shared instance, created on the first read of its static property and
 * returned unchanged afterwards. First_Start_Command reads its form values from the
 * Pagemodel_First_Start instance, exposed here as Pagemodel_First_Try_Instance. The
 * Pagemodel_Global instance fronts the shared person selection and chart data. No member here
 * resets or replaces an instance, so values entered on a page model remain for as long as the
 * process runs.
 */
namespace ELRITO.ic_pagemodel
{
    public class Pagemodel_Holder
    {
        private static Pagemodel_Global pagemodel_Global_Instance;
        public static Pagemodel_Global Pagemodel_Global_Instance
        {
            get
            {
                // The constructor runs on the first read, not when the class loads, so
                // Pagemodel_Global's static state is touched only once something asks for it.
                if (pagemodel_Global_Instance == null)
                {
                    pagemodel_Global_Instance = new Pagemodel_Global();
                }
                return pagemodel_Global_Instance;
            }
        }

        private static Pagemodel_First_Start pagemodel_First_Try_Instance;
        public static Pagemodel_First_Start Pagemodel_First_Try_Instance
        {
            get
            {
                // Entries reach the person saved by First_Start_Command only when they are made on
                // this instance.
                if (pagemodel_First_Try_Instance == null)
                {
                    pagemodel_First_Try_Instance = new Pagemodel_First_Start();
                }
                return pagemodel_First_Try_Instance;
            }
        }

        private static Pagemodel_Main pagemodel_Main_Instance;
        public static Pagemodel_Main Pagemodel_Main_Instance
        {
            get
            {
                // Uses the same first-read creation as above, as do the remaining holders below.
                if (pagemodel_Main_Instance == null)
                {
                    pagemodel_Main_Instance = new Pagemodel_Main();
                }
                return pagemodel_Main_Instance;
            }
        }

        private static Pagemodel_Person pagemodel_Person_Instance;
        public static Pagemodel_Person Pagemodel_Person_Instance
        {
            get
            {
                if (pagemodel_Person_Instance == null)
                {
                    pagemodel_Person_Instance = new Pagemodel_Person();
                }
                return pagemodel_Person_Instance;
            }
        }

        private static Pagemodel_Weight_History pagemodel_Weight_History_Instance;
        public static Pagemodel_Weight_History Pagemodel_Weight_History_Instance
        {
            get
            {
                if (pagemodel_Weight_History_Instance == null)
                {
                    pagemodel_Weight_History_Instance = new Pagemodel_Weight_History();
                }
                return pagemodel_Weight_History_Instance;
            }
        }

        private static Pagemodel_Weight_Stats pagemodel_Weight_Stats_Instance;
        public static Pagemodel_Weight_Stats Pagemodel_Weight_Stats_Instance
        {
            get
            {
                if (pagemodel_Weight_Stats_Instance == null)
                {
                    pagemodel_Weight_Stats_Instance = new Pagemodel_Weight_Stats();
                }
                return pagemodel_Weight_Stats_Instance;
            }
        }

        private static Pagemodel_Layer_Add_Weight pagemodel_Layer_Add_Weight_Instance;
        public static Pagemodel_Layer_Add_Weight Pagemodel_Layer_Add_Weight_Instance
        {
            get
            {
                if (pagemodel_Layer_Add_Weight_Instance == null)
                {
                    pagemodel_Layer_Add_Weight_Instance = new Pagemodel_Layer_Add_Weight();
                }
                return pagemodel_Layer_Add_Weight_Instance;
            }
        }
    }
}
