/*
 * Boots the app and keeps its shared page models in step with the database and settings. The
 * constructor sets up icon fonts and the database, then either refreshes the person list, weight
 * charts, notifications and user data in the background, or waits for the database to report
 * itself ready and does it then. While the app is in the foreground, changes to the run settings
 * and the user list are routed to user sync, flyout page checks, notification resync or a
 * person-list reload. The static refresh methods rebuild the collections and chart series held by
 * the global page model.
 */
using Forms9Patch;
using ELRITO.ic_class;
using ELRITO.ic_db;
using ELRITO.ic_pagemodel;
using ELRITO.ic_viewmodel;
using Plugin.Iconize;
using Plugin.Iconize.Fonts;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;
using System.Collections.Generic;

using PrivaLix;
using PrivaLix.interfaces;
using PrivaLix.debug;
using System.Diagnostics.Contracts;
using Xamarin.Forms.Xaml;
using PrivaLix.manager;
using System.ComponentModel;
using System.Collections.ObjectModel;
using UltimateXF.Widget.Charts.Models;
using PrivaLix.viewmodel;

namespace ELRITO
{

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class App : Application
	{
		/// <summary>
		/// Each start/stop pair of Track calls brackets one setup step, so the time of each step is
		/// recorded separately.
		/// </summary>
		public App()
		{
            CorePerformance.Track("App", true);
            // Any failure in the steps below goes to the exception handler and skips the remaining
            // steps, so a fault in database setup also skips the flyout check and notification
            // setup.
            try
            {

                CorePerformance.Track("App InitializeComponent", true);
                InitializeComponent();
                CorePerformance.Track("App InitializeComponent", false);

                CorePerformance.Track("App Iconize", true);
                // Registers the regular, solid and brands icon font modules so icon glyphs can be
                // resolved by the views.
                Iconize.With(new FontAwesomeRegularModule())
                    .With(new FontAwesomeSolidModule())
                    .With(new FontAwesomeBrandsModule());
                CorePerformance.Track("App Iconize", false);

                CorePerformance.Track("App onCreate CoreDB", true);
                // The database must be initialized before the readiness check that follows, which
                // reads its state.
                CoreDB.Initialize();
                CorePerformance.Track("App onCreate CoreDB", false);

                // CoreDB Check
                CoreDB_Check();

                // Chooses the flyout's default page from current state; it is called again when
                // First_Setup_Finish changes.
                DependencyService.Get<IPage_Manager>().Check_Flyout_Default_Page();
                CoreNotification_Center.Init();

                CoreMaster.MainPageStarted();
            }
            catch (Exception e_app_construct)
            {
                CoreExceptionHandler.SentryException(e_app_construct);
            }
            // Sits outside the try block so the overall timing is closed even when construction
            // throws.
            CorePerformance.Track("App", false);

        }
        /// <summary>
        /// The handlers are hooked here and in OnResume, and unhooked in OnSleep, so settings changed
        /// while the app sleeps cause no resync.
        /// </summary>
        protected override void OnStart()
        {
            CoreLog.debug("App OnStart");
            CoreLog.debug("App CoreRun_Instance add PropertyChanged");
            CoreViewmodel.CoreRun_Instance.PropertyChanged += CoreRun_Instance_PropertyChanged;
            CoreViewmodel.CoreUserList_Instance.PropertyChanged += CoreUserList_Instance_PropertyChanged;
        }
        /// <summary>
        /// Removing the handlers that OnStart or OnResume attached keeps exactly one subscription
        /// per handler across sleep and resume cycles.
        /// </summary>
        protected override void OnSleep()
        {
            CoreLog.debug("App OnSleep");
            CoreLog.debug("App CoreRun_Instance remove PropertyChanged");
            CoreViewmodel.CoreRun_Instance.PropertyChanged -= CoreRun_Instance_PropertyChanged;
            CoreViewmodel.CoreUserList_Instance.PropertyChanged -= CoreUserList_Instance_PropertyChanged;
        }
        protected override void OnResume()
        {
            CoreLog.debug("App OnResume");
            CoreViewmodel.CoreRun_Instance.PropertyChanged += CoreRun_Instance_PropertyChanged;
            CoreViewmodel.CoreUserList_Instance.PropertyChanged += CoreUserList_Instance_PropertyChanged;
        }

        #region "helper
        /// <summary>
        /// Runs the user data sync on a thread-pool thread so the event handler that calls it
        /// returns at once; only the user sync is started here.
        /// </summary>
        private async void Sync_User_And_Notification()
        {
            await Task.Run(async () =>
            {
                DependencyService.Get<IUser_Manager>().Sync_User_Data(true);
            }
            );
        }
        /// <summary>
        /// Dispatches run-setting changes by property name; names not listed below are ignored.
        /// </summary>
        private async void CoreRun_Instance_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                CoreLog.debug("App CoreRun_Instance_PropertyChanged " + e.PropertyName);
                switch (e.PropertyName)
                {
                    // A language change triggers a full user data sync.
                    case "Language_Selected":
                        Sync_User_And_Notification();
                        break;
                    // Finishing first setup can change which page the flyout should start on.
                    case "First_Setup_Finish":
                        DependencyService.Get<IPage_Manager>().Check_Flyout_Default_Page();
                        break;
                    // Any change to the weigh-in reminder switch, interval or hour reschedules
                    // only the notifications of type "Weigh".
                    case "Notification_Weigh":
                    case "Notification_Interval_Weigh":
                    case "Notification_Hour_Weigh":
                        CoreNotification_Manager.Resync_Type_Notification("Weigh");
                        break;
                }
            }
            catch (Exception e_app_construct)
            {
                CoreExceptionHandler.SentryException(e_app_construct);
            }
            // All work above runs synchronously, so this await completes immediately.
            await Task.CompletedTask;
        }
        /// <summary>
        /// Reloads the person collection when the user list reports its "person_list" property as
        /// changed, and ignores every other property.
        /// </summary>
        private async void CoreUserList_Instance_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                CoreLog.debug("App CoreUserList_Instance_PropertyChanged " + e.PropertyName);
                switch (e.PropertyName)
                {
                    case "person_list":
                        await Refresh_Person_List();
                        break;
                }
            }
            catch (Exception e_app_construct)
            {
                CoreExceptionHandler.SentryException(e_app_construct);
            }
        }

        #endregion

        #region "refresh"
        /// <summary>
        /// Replaces the global person collection with a new one built from the database; it has no
        /// awaits, so it runs to completion before returning to the caller.
        /// </summary>
        public static async Task<bool> Refresh_Person_List()
        {
            CoreLog.debug("App Refresh_Person_List start");
            try
            {
                ObservableCollection<viewmodelPerson_List_Row> list_person_list_viewmodel = new ObservableCollection<viewmodelPerson_List_Row>();
                // Only persons whose server status is "Active" are listed, sorted by name.
                string sql_select = "select * from person_list where Person_Status_For_Server=? order by Person_Name ASC";
                List<table_person_list> list_person_list = CoreDB.Query<table_person_list>(sql_select, new object[] { "Active" });
                foreach (table_person_list row in list_person_list)
                {
                    list_person_list_viewmodel.Add(new viewmodelPerson_List_Row(row));
                    CoreLog.debugJSON("App Refresh_Person_List", row, false);
                }
                // Assigns a new collection instead of clearing the old one, so bindings see one
                // property change rather than many item changes.
                Pagemodel_Holder.Pagemodel_Global_Instance.Person_List_OC = list_person_list_viewmodel;
                // If setup is not yet flagged as finished but at least one active person exists,
                // setup is marked finished; with an empty list the flag is left untouched.
                if (!CoreRun.Get<bool>("First_Setup_Finish") && Pagemodel_Holder.Pagemodel_Global_Instance.Person_List_OC.Count > 0)
                {
                    CoreViewmodel.CoreRun_Instance.App_Cache_Data_First_Setup_Finish = true;
                }

            }
            catch (Exception e)
            {
                CoreExceptionHandler.SentryException(e);
            }
            // Returns true even when the query or assignment throws, so the result does not show
            // success.
            return true;
        }
        /// <summary>
        /// Builds the chart series for the current person: one label per day in the selected range,
        /// plus weight, BMI and target points keyed by day index.
        /// </summary>
        public static void Refresh_Stat_List()
        {
            CoreLog.debug("App Refresh_Stat_List start");
            try
            {
                List<string> list_label = new List<string>();
                List<EntryChart> list_weight = new List<EntryChart>();
                List<EntryChart> list_bmi = new List<EntryChart>();
                List<EntryChart> list_target_weight = new List<EntryChart>();
                // With no current person nothing is assigned, so the previous chart data stays in
                // place.
                if (Pagemodel_Holder.Pagemodel_Main_Instance.Person_Now != null)
                {
                    // Fetches only the newest active weight entry, ordered by insert time.
                    List<table_weight_history> rows_first_weight = CoreDB.Query<table_weight_history>("SELECT * FROM weight_history where Person_ID=? and Weight_History_Status_For_Server=? order by Weight_History_Insert_DateTime DESC limit 1",
                            new object[] {
                                Pagemodel_Holder.Pagemodel_Main_Instance.Person_Now.Person_ID,
                                "Active"
                                }
                            );
                    // because user can altert last entry in person setup, or delete the last active one
                    if (rows_first_weight.Count > 0 ? rows_first_weight[0].Weight_History_Is_Last != 1 : !string.IsNullOrEmpty(Pagemodel_Holder.Pagemodel_Main_Instance.Person_Now.Person_Weight_Last))
                    {
                        // Runs when the newest active entry is not flagged as last, or when no
                        // active entry exists but the person still has a stored last weight; the
                        // person's details are recalculated and the person list reloaded.
                        classWeight_History.Calculate_Person_Details(Pagemodel_Holder.Pagemodel_Main_Instance.Person_Now);
                        Refresh_Person_List();
                    }
                    // Without any active entry the range loop is skipped and the four series are
                    // assigned empty, clearing the chart.
                    if (rows_first_weight.Count > 0)
                    {
                        CoreLog.debugJSON("App Refresh_Stat_List first row", rows_first_weight[0], false);

                        // The range start is counted back from the current UTC time; for "2W" at
                        // noon on the 20th it becomes noon on the 6th.
                        DateTime dt_start = CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC);
                        if (CoreRun.Get<string>("WeightStatsSelectedRange") == "2W")
                        {
                            dt_start = dt_start.AddDays(-14);
                        }
                        else if (CoreRun.Get<string>("WeightStatsSelectedRange") == "4W")
                        {
                            dt_start = dt_start.AddDays(-28);
                        }
                        else if (CoreRun.Get<string>("WeightStatsSelectedRange") == "3M")
                        {
                            dt_start = dt_start.AddMonths(-3);
                        }
                        else if (CoreRun.Get<string>("WeightStatsSelectedRange") == "12M")
                        {
                            dt_start = dt_start.AddMonths(-12);
                        }
                        else if (CoreRun.Get<string>("WeightStatsSelectedRange") == "All")
                        {
                            // For "All" the range starts at the person's oldest active entry.
                            List<table_weight_history> rows_first_entry = CoreDB.Query<table_weight_history>("SELECT * FROM weight_history where Person_ID=? and Weight_History_Status_For_Server=? order by Weight_History_Insert_DateTime ASC",
                                    new object[] {
                                Pagemodel_Holder.Pagemodel_Main_Instance.Person_Now.Person_ID,
                                "Active"
                                    }
                                    );
                            // A range value not matched above leaves the start at the current
                            // time.
                            if (rows_first_entry.Count > 0)
                            {
                                dt_start = rows_first_entry[0].Weight_History_Insert_DateTime;
                            }
                            else
                            {
                                // With no active entry the range starts at the current time.
                                dt_start = DateTime.UtcNow;
                            }
                        }
                        // i_loop is the x position shared by the labels and all three series: the
                        // first day is 0, the third is 2.
                        int i_loop = 0;
                        foreach (DateTime dt_loop in CoreClock.EachInterval("1D", dt_start, DateTime.UtcNow, CoreClock.Clock_Format_UTC))
                        {
                            CoreLog.debug("pageMain Refresh_View add label for " + dt_loop.ToString());
                            // Dates in the current local year get the short date format, older
                            // ones the full date, so labels in a multi-year range stay distinct.
                            if (dt_loop.Year == DateTime.Now.Year)
                            {
                                list_label.Add(CoreClock.getDateShort(dt_loop, CoreClock.Clock_Format_UTC));
                            }
                            else
                            {
                                list_label.Add(CoreClock.getDate(dt_loop, CoreClock.Clock_Format_UTC));
                            }
                            // Takes the earliest active entry of that calendar day; the bounds are
                            // built without a kind, so ToUniversalTime treats them as local
                            // midnight and 23:59:59 and converts them to UTC.
                            List<table_weight_history> rows_one_weight = CoreDB.Query<table_weight_history>("SELECT * FROM weight_history where Person_ID=? and Weight_History_Insert_DateTime>=? and Weight_History_Insert_DateTime<=? and Weight_History_Status_For_Server=? order by Weight_History_Insert_DateTime ASC limit 1",
                                    new object[] {
                                Pagemodel_Holder.Pagemodel_Main_Instance.Person_Now.Person_ID,
                                new DateTime(dt_loop.Year, dt_loop.Month, dt_loop.Day, 0,0,0).ToUniversalTime(),
                                new DateTime(dt_loop.Year, dt_loop.Month, dt_loop.Day, 23, 59, 59).ToUniversalTime(),
                                "Active"
                                    }
                                    );
                            // Days without an entry add a label but no weight or BMI point, so the
                            // chart shows a gap at that x position.
                            if (rows_one_weight.Count > 0)
                            {
                                CoreLog.debug("pageMain Refresh_View found entry for " + dt_loop.ToString());
                                list_weight.Add(new EntryChart(i_loop, float.Parse(rows_one_weight[0].Weight_History_UserWeightInKG.ToString())));
                                list_bmi.Add(new EntryChart(i_loop, float.Parse(rows_one_weight[0].Weight_History_UserBMI.ToString())));
                            }
                            // When a target weight exists, a point is added for every day, drawing
                            // a flat line across the whole range.
                            if (Pagemodel_Holder.Pagemodel_Main_Instance.Person_Now.Person_Target_Weight_Exist)
                            {
                                // The target line is drawn in kg, the unit of the weight points.
                                EntryChart row_target_weight = new EntryChart(i_loop, float.Parse(Pagemodel_Holder.Pagemodel_Main_Instance.Person_Now.Person_Target_WeightKg.ToString()));
                                list_target_weight.Add(row_target_weight);
                            }
                            i_loop++;

                        }
                    }
                    // The four lists are assigned as new objects, replacing the series the chart
                    // was bound to.
                    Pagemodel_Holder.Pagemodel_Global_Instance.Weight_Stats_Weight_List = list_weight;
                    Pagemodel_Holder.Pagemodel_Global_Instance.Weight_Stats_BMI_List = list_bmi;
                    Pagemodel_Holder.Pagemodel_Global_Instance.Weight_Stats_Target_Weight_List = list_target_weight;
                    Pagemodel_Holder.Pagemodel_Global_Instance.Weight_Stats_Label_List = list_label;
                }
            }
            catch (Exception e)
            {
                CoreExceptionHandler.SentryException(e);
            }
        }
        #endregion
        /// <summary>
        /// Returns false without syncing when no user ID greater than zero is stored; otherwise
        /// returns the result of the sync.
        /// </summary>
        public static bool Refresh_User_Content()
        {
            if(CoreRun.Get<int>("User_ID") <= 0)
            {
                return false;
            }
            else
            {
                return DependencyService.Get<IUser_Manager>().Sync_User_Data(true);
            }
            
        }

        /// <summary>
        /// Refreshes all data once the database is reported perfect; until then it subscribes to
        /// the database property changes and runs again when DB_Is_Perfect changes.
        /// </summary>
        private static void CoreDB_Check()
        {
            CoreLog.debug("App CoreDB_Check");
            if (CoreDB.CoreDB_Property.DB_Is_Perfect)
            {
                CoreLog.debug("App CoreDB_Check DB_Is_Perfect is true");
                // Detaches the waiting handler so later changes to DB_Is_Perfect do not start the
                // refresh again.
                CoreDB.CoreDB_Property.PropertyChanged -= CoreDB_PropertyChanged;
                // The refreshes run off the UI thread, in this order: the person list is complete
                // before the chart data is built from the current person.
                Task.Run(async () =>
                {
                    CoreLog.debug("App Refresh_All_List trigger");
                    Refresh_Person_List();
                    Refresh_Stat_List();
                    CoreNotification_Center.Check();
                    Refresh_User_Content();
                }
                );
            }
            else
            {
                CoreLog.debug("App CoreDB_Check DB_Is_Perfect is false");
                // Subscribes so that this check reruns when the database reports a change of
                // DB_Is_Perfect.
                CoreDB.CoreDB_Property.PropertyChanged += CoreDB_PropertyChanged;
            }

        }
        /// <summary>
        /// Reacts only to DB_Is_Perfect and hands control back to CoreDB_Check, which decides
        /// whether to refresh or keep waiting.
        /// </summary>
        private static void CoreDB_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                CoreLog.debug("App PropertyChanged " + e.PropertyName);
                switch (e.PropertyName)
                {
                    case "DB_Is_Perfect":
                        CoreDB_Check();
                        break;

                }
            }
            catch (Exception e_rsp)
            {
                CoreExceptionHandler.SentryException(e_rsp);
            }

        }
    }

}
