/*
 * Shows a person's saved weight entries newest first and lets the user mark one or all of them as
 * deleted. The list is rebuilt from the local database into the shared weight-history pagemodel,
 * which is also the page's binding context. A deletion updates the rows, then refreshes user
 * content in the background, this list and the app's stat list. The page also listens to the
 * weight-stats pagemodel and rebuilds when that pagemodel reports changes to its charts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ELRITO.ic_db;
using ELRITO.ic_class;

using PrivaLix;
using PrivaLix.debug;
using PrivaLix.helper;

using ELRITO.ic_viewmodel;
using ELRITO.ic_pagemodel;
using ELRITO.ic_page;

using ELRITO.ic_helper;

namespace ELRITO.ic_page
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageWeight_History : ContentPage
    {
        /// <summary>
        /// The list is filled into the shared pagemodel before it is bound, and the subscription to
        /// the stats pagemodel drives every later refresh.
        /// </summary>
        public pageWeight_History()
        {
            CoreLog.debug("pageWeight_History start");
            InitializeComponent();

            Refresh_List();
            Pagemodel_Holder.Pagemodel_Weight_Stats_Instance.PropertyChanged += Pagemodel_Instance_PropertyChanged;
            this.BindingContext = Pagemodel_Holder.Pagemodel_Weight_History_Instance;
        }

        /// <summary>
        /// Only "Person_Now" and "Weight_Charts" trigger work; other property names are ignored.
        /// Because the handler is async void, exceptions are reported to Sentry and swallowed here
        /// rather than escaping the event.
        /// </summary>
        private async void Pagemodel_Instance_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                CoreLog.debug("pageWeight_History Weight_Stats_PropertyChanged " + e.PropertyName);

                switch (e.PropertyName)
                {
                    case "Person_Now":
                        App.Refresh_Stat_List();
                        break;
                    case "Weight_Charts":
                        Refresh_List();
                        break;
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }
        }
        /// <summary>
        /// Reads the person from the history pagemodel, not from the stats pagemodel that raised
        /// the event, and writes list, visibility flags and title back into that history pagemodel.
        /// </summary>
        private static void Refresh_List()
        {
            CoreLog.debug("pageWeight_History Refresh_List start");
            if (Pagemodel_Holder.Pagemodel_Weight_History_Instance.Person_Now != null)
            {
                CoreLog.debug("pageWeight_History Refresh_List is select person");
                List<table_weight_history> table_weight_history_list = new List<table_weight_history>();
                // Only "Active" rows are read, oldest first, so each row can be given the weight
                // of the row saved just before it.
                table_weight_history_list = CoreDB.Query<table_weight_history>("SELECT * FROM weight_history where Person_ID=? and Weight_History_Status_For_Server=? order by Weight_History_Insert_DateTime ASC", new object[] { Pagemodel_Holder.Pagemodel_Weight_History_Instance.Person_Now.Person_ID, "Active" });

                if (table_weight_history_list.Count > 0)
                {
                    // The oldest row is passed 0 as its previous weight because nothing precedes
                    // it.
                    double prev_weight = 0;

                    List<viewmodelWeight_History> viewmodel_weight_history_list = new List<viewmodelWeight_History>();
                    foreach (table_weight_history weight_history_row in table_weight_history_list)
                    {
                        viewmodelWeight_History weight_history_vm = classWeight_History.Table_To_Viewmodel(weight_history_row, Pagemodel_Holder.Pagemodel_Weight_History_Instance.Person_Now, prev_weight);
                        viewmodel_weight_history_list.Add(weight_history_vm);

                        // The previous weight is taken in the person's chosen unit, rounded to one
                        // decimal. For example, rows of 80.0, 79.46 and 78.9 kg are passed
                        // previous weights of 0, 80.0 and 79.5.
                        if (Pagemodel_Holder.Pagemodel_Weight_History_Instance.Person_Now.Person_Target_WeightPicker == "lb")
                        {
                            prev_weight = Math.Round(float.Parse(weight_history_row.Weight_History_UserWeightLB.ToString()), 1);
                        }
                        else
                        {
                            prev_weight = Math.Round(float.Parse(weight_history_row.Weight_History_UserWeightKg.ToString()), 1);
                        }
                    }
                    // Reversal happens after the previous weights are assigned, so the ascending
                    // pass stays correct while the view lists the newest entry first.
                    viewmodel_weight_history_list.Reverse();
                    Pagemodel_Holder.Pagemodel_Weight_History_Instance.Weight_History_List = viewmodel_weight_history_list;
                    Pagemodel_Holder.Pagemodel_Weight_History_Instance.No_Weight_In_DB_Visible = false;
                    Pagemodel_Holder.Pagemodel_Weight_History_Instance.Weight_History_List_Visible = true;
                }
                else
                {
                    Pagemodel_Holder.Pagemodel_Weight_History_Instance.Weight_History_List = new List<viewmodelWeight_History>();
                    Pagemodel_Holder.Pagemodel_Weight_History_Instance.No_Weight_In_DB_Visible = true;
                    Pagemodel_Holder.Pagemodel_Weight_History_Instance.Weight_History_List_Visible = false;
                }
                // With three rows the title becomes the translated "Nav_Weight_History" text
                // followed by "(3)"; an empty result gives "(0)".
                Pagemodel_Holder.Pagemodel_Weight_History_Instance.Weight_History_List_Title = Translator.Instance["Nav_Weight_History"] + "(" + Pagemodel_Holder.Pagemodel_Weight_History_Instance.Weight_History_List.Count.ToString() + ")";
            }
            else
            {
                // Without a selected person only the visibility flags change, and the list and
                // title keep whatever they held before.
                Pagemodel_Holder.Pagemodel_Weight_History_Instance.No_Weight_In_DB_Visible = true;
                Pagemodel_Holder.Pagemodel_Weight_History_Instance.Weight_History_List_Visible = false;
            }
        }
        /// <summary>
        /// After confirmation, every row of the current person is marked "Delete" with its last
        /// sync time reset to DateTime.MinValue, instead of being removed from the table.
        /// </summary>
        private async void ButtonWithBusyIndicator_Clicked(object sender, EventArgs e)
        {
            ButtonWithBusyIndicator btn = (sender as ButtonWithBusyIndicator);
            CoreLog.debug("pageWeight_History ButtonWithBusyIndicator_Clicked start");

            bool answer = await DisplayAlert(Translator.Instance["Delete_All_Saved_Weight"], Translator.Instance["Delete_All_Saved_Weight_Shure"], Translator.Instance["Yes"], Translator.Instance["No"]);
            if (answer)
            {
                if (Pagemodel_Holder.Pagemodel_Weight_History_Instance.Person_Now != null)
                {
                    CoreDB.Execute("update weight_history set Weight_History_Status_For_Server=?, Weight_History_Last_Server_Sync_DateTime=? where Person_ID=?",
                        new object[] { "Delete", DateTime.MinValue, Pagemodel_Holder.Pagemodel_Weight_History_Instance.Person_Now.Person_ID });

                    // The refresh runs on the thread pool and is not awaited, so the list refresh
                    // below goes ahead without waiting for it.
                    Task.Run(async () =>
                    {
                        App.Refresh_User_Content();
                    });
                    // The marked rows are no longer "Active", so this shows the empty state with a
                    // title count of zero.
                    Refresh_List();
                    App.Refresh_Stat_List();
                }
            }

            CoreLog.debug("pageWeight_History ButtonWithBusyIndicator_Clicked end " + btn.Id.ToString());
        }
        /// <summary>
        /// The entry to delete is read from the ListView's SelectedItem, not from the tap event
        /// arguments.
        /// </summary>
        public async void ListviewItemTabbed(object sender, ItemTappedEventArgs e)
        {
            ListView lw = (ListView)sender;
            viewmodelWeight_History myItem = (viewmodelWeight_History)lw.SelectedItem;

            bool answer = await DisplayAlert(Translator.Instance["Delete_Saved_Weight"], Translator.Instance["Delete_Saved_Weight_Shure"], Translator.Instance["Yes"], Translator.Instance["No"]);
            if (answer)
            {
                // Marks only the tapped entry, so it drops out of the "Active" query while the
                // other rows stay.
                CoreDB.Execute("update weight_history set Weight_History_Status_For_Server=?, Weight_History_Last_Server_Sync_DateTime=? where Weight_History_ID=?",
                        new object[] { "Delete", DateTime.MinValue, myItem.Weight_History_ID });

                Task.Run(async () =>
                {
                    App.Refresh_User_Content();
                });
                Refresh_List();
                // The dashboard's charts drop the row, and its person is recalculated when the
                // newest weight was deleted.
                App.Refresh_Stat_List();
            }
        }
    }
}
