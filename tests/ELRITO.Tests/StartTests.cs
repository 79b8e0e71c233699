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
            Assert.Equal("UserWeightInKG", CoreRun.Get<string>("WeightStatsSelectedField"));
            Phone.UseDataFolder(app.Data_Folder);

            Assert.Equal("UserBMI", CoreRun.Get<string>("WeightStatsSelectedField"));
            Assert.Equal("4W", CoreRun.Get<string>("WeightStatsSelectedRange"));
            Assert.False(CoreRun.Get<bool>("First_Setup_Finish", null, false));
        }
    }
}
