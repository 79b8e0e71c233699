/*
 * Checks the shared app's start state on an empty data folder, and checks the settings store
 * through CoreRun. Switching to a new folder and back shows that values are read from each
 * folder's own stored file and that a key never saved gives the app's default. The last test
 * checks which changed settings the next sync would send.
 */
using System.IO;
using ELRITO.ic_page;
using PrivaLix;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace ELRITO.Tests
{
    [Collection("app")]
    public class StartTests
    {
        readonly AppFixture app;
        public StartTests(AppFixture app) { this.app = app; }

        [Fact]
        public void Empty_data_folder_starts_on_the_first_start_page_with_the_database_ready()
        {
            var navigation = Assert.IsType<NavigationPage>(Phone.MainPage);
            Assert.IsType<pageFirst_Start>(navigation.CurrentPage);
            Assert.Equal("ELRITO", navigation.CurrentPage.Title);
            Assert.Contains("label \"Add new person\"", app.Screen.Dump());

            // The database check passed, and the file holds every table listed below.
            Assert.True(CoreDB.CoreDB_Property.DB_Is_Perfect);
            Assert.True(File.Exists(AppRun.Database(app.Data_Folder)));
            foreach (string table in new[] { "person_list", "weight_history", "notification_list", "ad_list", "stat_sync" })
            {
                Assert.Contains(table, AppRun.Tables(app.Data_Folder));
            }
        }

        [Fact]
        public void Saved_setting_is_read_back_after_reopening_and_unsaved_key_gives_the_app_default()
        {
            CoreRun.Save<string>("WeightStatsSelectedField", "UserBMI");

            // Another folder's store, then this one again: the value comes from the file.
            Phone.UseDataFolder(AppRun.New_Data_Folder());
            // The new folder has no stored value, so the default "UserWeightInKG" comes back.
            Assert.Equal("UserWeightInKG", CoreRun.Get<string>("WeightStatsSelectedField"));
            Phone.UseDataFolder(app.Data_Folder);

            Assert.Equal("UserBMI", CoreRun.Get<string>("WeightStatsSelectedField"));
            Assert.Equal("4W", CoreRun.Get<string>("WeightStatsSelectedRange"));
            // The third argument is the value returned for a key that was never saved.
            Assert.False(CoreRun.Get<bool>("First_Setup_Finish", null, false));
        }

        [Fact]
        public void A_user_change_of_a_synced_setting_is_sent_with_the_next_sync_and_a_synced_value_is_not()
        {
            // The last sync is set to one second ago, so only changes made after it count.
            CoreRun.Save<System.DateTime>("User_Last_Sync_DateTime", System.DateTime.UtcNow.AddSeconds(-1));

            CoreRun.Save<string>("Notification_Interval_Weigh", "2D");
            // The false argument saves the hour as if it came from a sync, so it must not be sent
            // back, while the interval saved by the user must be sent.
            CoreRun.SaveType("Notification_Hour_Weigh", "08:00", typeof(string), false);

            var to_sync = CoreUserSync.Get_User_App_Cache_List_To_Sync();
            Assert.Equal("2D", to_sync["Notification_Interval_Weigh"]);
            Assert.False(to_sync.ContainsKey("Notification_Hour_Weigh"));
        }
    }
}
