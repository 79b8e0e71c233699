using System;
using System.Collections.Generic;
using PrivaLix.db;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaLix.debug
{
    /// <summary>
    /// Debug list of the scheduled local notifications (table notification_list), soonest first.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageDebug_Notification : ContentPage
    {
        public pageDebug_Notification()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Reread on every appearance, as the page is cached by CoreMenu. CoreDB.Query returns
            // an empty list when the database is not ready.
            List<table_notification_list> Rows = CoreDB.Query<table_notification_list>("SELECT * FROM notification_list ORDER BY Notification_List_DateTime_Local ASC");
            Notification_Count.Text = Rows.Count + " notification(s)";
            Notification_List.ItemsSource = Rows;
        }
    }
}
