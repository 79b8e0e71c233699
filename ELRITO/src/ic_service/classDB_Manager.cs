/*
 * Handles the IDB_Manager hooks around database start and renewal. The before-renew, hardcopy,
 * fill and started hooks only write a debug log line. The after-renew hook brings older rows into
 * the sync scheme in three steps. It sets a NULL server status to "Active". It gives every row
 * without a sync hash a new CoreMaster.SyncHash value and the earliest DateTime as its last sync
 * time. When the database started below version 21, it reruns
 * classWeight_History.Calculate_Person_Details for every person. The class is registered through
 * the assembly-level Dependency attribute.
 */
using PrivaLix;
using PrivaLix.config;
using PrivaLix.debug;
using PrivaLix.interfaces;
using System;
using ELRITO.ic_db;
using ELRITO.ic_viewmodel;
using ELRITO.ic_class;

[assembly: Dependency(typeof(ELRITO.ic_service.classDB_Manager))]
namespace ELRITO.ic_service
{
    class classDB_Manager : IDB_Manager
    {
        public void Migrate_DB_Check_Before_Renew()
        {
            CoreLog.debug("CoreDB IDB_Manager Migrate_DB_Check_Before_Renew",false);
        }

        public void Migrate_DB_Check_After_Renew()
        {
            CoreLog.debug("CoreDB IDB_Manager Migrate_DB_Check_After_Renew", false);
            // All steps share one try block, so an exception in any statement skips every step
            // after it and is sent to Sentry instead of reaching the caller.
            try
            {
                // Only NULL status rows are touched, so running this again leaves rows that
                // already have a status unchanged.
                CoreDB.Execute("update person_list set Person_Status_For_Server=? where Person_Status_For_Server IS NULL", new object[] { "Active" });
                CoreDB.Execute("update weight_history set Weight_History_Status_For_Server=? where Weight_History_Status_For_Server IS NULL", new object[] { "Active" });
                // Only rows still lacking a hash are read, and each one gets a hash below, so a
                // second run finds none of them again.
                var table_Person_List_Data = CoreDB.Query<table_person_list>("select * from person_list where Person_Hash_For_Server IS NULL");
                foreach (table_person_list Table_Person_List_Data_Actual in table_Person_List_Data)
                {
                    Table_Person_List_Data_Actual.Person_Hash_For_Server = CoreMaster.SyncHash();
                    Table_Person_List_Data_Actual.Person_Last_Server_Sync_DateTime = DateTime.MinValue;
                    CoreDB.Update(Table_Person_List_Data_Actual);
                }
                var table_Weight_History_Data = CoreDB.Query<table_weight_history>("select * from weight_history where Weight_History_Hash_For_Server IS NULL");
                foreach (table_weight_history Table_Weight_History_Data_Actual in table_Weight_History_Data)
                {
                    Table_Weight_History_Data_Actual.Weight_History_Hash_For_Server = CoreMaster.SyncHash();
                    Table_Weight_History_Data_Actual.Weight_History_Last_Server_Sync_DateTime = DateTime.MinValue;
                    CoreDB.Update(Table_Weight_History_Data_Actual);
                }
                // Example: a database that started at version 20 has every person recalculated,
                // while one that started at 21 or later skips this step.
                if (CoreDB.DB_Version_At_Start < 21)
                {
                    foreach (table_person_list Table_Person_List_Data_Actual in CoreDB.Query<table_person_list>("select * from person_list where 1"))
                    {
                        // Calculate_Person_Details takes the view model rather than the table row,
                        // so each row is wrapped first.
                        viewmodelPerson_List_Row viewmodelPerson_List_Data_Actual = new viewmodelPerson_List_Row(Table_Person_List_Data_Actual);
                        classWeight_History.Calculate_Person_Details(viewmodelPerson_List_Data_Actual);
                    }
                }
            } catch (Exception e) { CoreExceptionHandler.SentryException(e); }
        }

        public void DB_Is_Hardcopy()
        {
            CoreLog.debug("CoreDB IDB_Helper DB_Is_Hardcopy", false);
        }

        public void Fill_Empty_DB_By_User()
        {
            CoreLog.debug("classDB_Manager Fill_Empty_DB", false);
        }

        public void Fill_Empty_DB_Force()
        {
            CoreLog.debug("classDB_Manager Fill_Empty_DB_Force", false);
        }

        public void DB_Is_Startet()
        {
            CoreLog.debug("CoreDB IDB_Manager DB_Is_Startet", false);
        }
    }
}
