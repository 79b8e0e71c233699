/*
 * Keeps a person's weight history rows and summary row in step, and turns stored rows into
 * viewmodels. Calculate_Person_Details reads the two newest active entries, re-marks which one is
 * last, and copies the newest weight, BMI and differences onto the person's data row. Every row it
 * writes gets a DateTime.MinValue sync time. Lookups by ID try the local database first and then
 * fall back to API_Request. API_Responce_Work stores an incoming row, and all conversions go
 * through Table_To_Viewmodel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ELRITO.ic_db;
using ELRITO.ic_viewmodel;

namespace ELRITO.ic_class
{
    public partial class classWeight_History
    {
        public static void Calculate_Person_Details(viewmodelPerson_List_Row Person_List_Row)
        {
            PrivaLix.debug.CoreLog.debug("classWeight_History Calculate_Person_Details start");

            // Clears the last flag and the sync time on every row of this person that still has
            // the flag. This has to run before the loop, which sets the flag again; running it
            // afterwards would wipe the new flag.
            PrivaLix.CoreDB.Execute("update weight_history set Weight_History_Is_Last=?, Weight_History_Last_Server_Sync_DateTime=? where Person_ID=? and Weight_History_Is_Last!=?", 0, DateTime.MinValue, Person_List_Row.Person_ID, 0);

            List<viewmodelWeight_History> lvmBMI_History = new List<viewmodelWeight_History>();

            // Only the two newest active entries are read, which is enough for the latest value
            // and one difference; inactive rows never get the flag back.
            List<table_weight_history> lsttable_weight_history = PrivaLix.CoreDB.Query<table_weight_history>("SELECT * FROM weight_history where Person_ID=? and Weight_History_Status_For_Server=? order by Weight_History_Insert_DateTime DESC limit 2", Person_List_Row.Person_ID, "Active");

            if (lsttable_weight_history.Count > 0)
            {
                // Puts the entries oldest first so that each one is built with the weight of the
                // entry before it.
                lsttable_weight_history.Reverse();

                // The first entry has no predecessor and gets 0. For example, with an older entry
                // of 80.04 kg and a newer one of 79.5 kg, the older is built with 0, Weight_Before
                // becomes 80.0, and the newer is built with 80.0.
                double Weight_Before = 0;
                
                foreach (table_weight_history objBMI_History in lsttable_weight_history)
                {
                    viewmodelWeight_History vmBMI_History = Table_To_Viewmodel(objBMI_History, Person_List_Row, Weight_Before);
                    
                    lvmBMI_History.Add(vmBMI_History);

                    // A target picker of "lb" takes the pound column; any other value takes the
                    // kilogram column. Either way the value is rounded to one decimal.
                    if (Person_List_Row.Person_Target_WeightPicker == "lb")
                    {
                        Weight_Before = Math.Round((float.Parse(objBMI_History.Weight_History_UserWeightLB.ToString())),1);
                    }
                    else
                    {
                        Weight_Before = Math.Round((float.Parse(objBMI_History.Weight_History_UserWeightKg.ToString())),1);
                    }
                    
                    // Only the newest entry, the last of the walk, is flagged last, so a newer
                    // entry without the flag is noticed; the sync time of both is reset to
                    // DateTime.MinValue.
                    objBMI_History.Weight_History_Is_Last = objBMI_History == lsttable_weight_history.Last() ? 1 : 0;
                    objBMI_History.Weight_History_Last_Server_Sync_DateTime = DateTime.MinValue;
                    PrivaLix.debug.CoreLog.debugJSON("classWeight_History Calculate_Person_Details update", objBMI_History);
                    PrivaLix.CoreDB.Update(objBMI_History);
                }
            }

            // Back to newest first, so index 0 below is the latest entry.
            lvmBMI_History.Reverse();

            // The text fields are cleared so that a person with no active entries shows blanks.
            // The last date and the color fields are not cleared and keep their old values unless
            // they are overwritten below.
            Person_List_Row.Table_Person_Data.Person_Weight_Last = "";
            Person_List_Row.Table_Person_Data.Person_BMI_Last = "";
            Person_List_Row.Table_Person_Data.Person_Weight_Last_Diff = "";
            Person_List_Row.Table_Person_Data.Person_Target_Weight_Diff = "";

            if (lvmBMI_History.Count >= 1) 
            {
                Person_List_Row.Table_Person_Data.Person_Weight_Last_DateTime = lvmBMI_History[0].Weight_History_Insert_DateTime;
                Person_List_Row.Table_Person_Data.Person_Weight_Last = lvmBMI_History[0].Weight_History_UserWeightText;
                Person_List_Row.Table_Person_Data.Person_BMI_Last = lvmBMI_History[0].Weight_History_UserBMI.ToString();

                // The target gap is written only when a target exists; otherwise it stays empty.
                if (Person_List_Row.Person_Target_Weight_Exist == true)
                {
                    Person_List_Row.Table_Person_Data.Person_Target_Weight_Diff = lvmBMI_History[0].Person_Target_Weight_Diff_Text;
                    Person_List_Row.Table_Person_Data.Person_Target_Weight_Diff_Color = lvmBMI_History[0].Person_Target_Weight_Diff_Color_Name;
                }
            }
            // A previous-weight difference exists only when there are two entries. It is read from
            // the newest viewmodel, which was built with the older entry's weight.
            if (lvmBMI_History.Count >= 2)
            {
                Person_List_Row.Table_Person_Data.Person_Weight_Last_Diff = lvmBMI_History[0].Weight_Before_DiffText;
                Person_List_Row.Table_Person_Data.Person_Weight_Last_Diff_Color = lvmBMI_History[0].Weight_Before_Diff_Color_Name;
            }
            Person_List_Row.Table_Person_Data.Person_Last_Server_Sync_DateTime = DateTime.MinValue;
            PrivaLix.CoreDB.Update(Person_List_Row.Table_Person_Data);


            
        }

        public static viewmodelWeight_History Get_BMI_History_Viewmodel(int Weight_History_ID)
        {
            viewmodelWeight_History vmBMI_History = null;

            // An ID of zero or below returns null without any query.
            if (Weight_History_ID > 0)
            {
                vmBMI_History = Get_BMI_History(Weight_History_ID);
                
                if (vmBMI_History == null)
                {
                    // API_Request is used only when no local row exists.
                    vmBMI_History = API_Request(Weight_History_ID);
                }
            }
            return vmBMI_History;
        }

        public static viewmodelWeight_History Get_BMI_History(int Weight_History_ID)
        {
            viewmodelWeight_History vmBMI_History = null;

            List<table_weight_history> lsttables_Weightt_History = PrivaLix.CoreDB.Query<table_weight_history>("SELECT * FROM weight_history where Weight_History_ID=?", Weight_History_ID);

            PrivaLix.debug.CoreLog.debug("classBMI_History Get_BMI_History tips query " + lsttables_Weightt_History.Count.ToString() + " Weight_History_ID " + Weight_History_ID.ToString());

            
            if (lsttables_Weightt_History.Count <= 0)
            {

                PrivaLix.debug.CoreLog.debug("classBMI_History Get_BMI_History bmi not exist");


               
            }
            else
            {

                PrivaLix.debug.CoreLog.debug("classBMI_History Get_BMI_History bmi exist");

                foreach (table_weight_history itembmi_History in lsttables_Weightt_History)
                {
                     // Built without a person row and with 0 as the previous weight; if several
                     // rows matched, the last one wins.
                     vmBMI_History = Table_To_Viewmodel(itembmi_History, null,0);

                   
                }
            }
            return vmBMI_History;
                
        }

        public static viewmodelWeight_History API_Responce_Work(table_weight_history Sync_Data_In)
        {
            viewmodelWeight_History vmBMI_History = null;

            bool New_Bool = false;
            bool Update_Bool = false;

            // Only the ID column is read, because the query just tests whether the row exists.
            List<table_weight_history> lsttable_weight_history = PrivaLix.CoreDB.Query<table_weight_history>("SELECT Weight_History_ID FROM weight_history where Weight_History_ID=?", Sync_Data_In.Weight_History_ID);

            PrivaLix.debug.CoreLog.debug("classBMI_History weight_history query " + lsttable_weight_history.Count.ToString() + " Weight_History_ID " + Sync_Data_In.Weight_History_ID.ToString());


            if (lsttable_weight_history.Count <= 0)
            {
                PrivaLix.debug.CoreLog.debug("classBMI_History bmi new");
                New_Bool = true;
            }
            else
            {
                PrivaLix.debug.CoreLog.debug("classBMI_History bmi update");
                Update_Bool = true;
            }


            // Exactly one flag is set above, so this block runs on every call and the result is
            // never null. The viewmodel is built from the incoming row before that row is inserted
            // or updated.
            if (New_Bool || Update_Bool)
            {
                vmBMI_History = Table_To_Viewmodel(Sync_Data_In, null, 0);


                if (New_Bool == true)
                {
                    PrivaLix.CoreDB.Insert(Sync_Data_In);
                }
                else
                {
                    PrivaLix.CoreDB.Update(Sync_Data_In);
                }
            }

            return vmBMI_History;

        }



        /// <summary>
        /// Person_List_Data_In may be null and Weight_Before_In may be 0, as the lookup callers
        /// pass them when there is no person context.
        /// </summary>
        public static viewmodelWeight_History Table_To_Viewmodel(table_weight_history Table_BMI_History_Data, viewmodelPerson_List_Row Person_List_Data_In, double Weight_Before_In)
        {
            return new viewmodelWeight_History(Table_BMI_History_Data, Person_List_Data_In, Weight_Before_In);
        }
    }
}
