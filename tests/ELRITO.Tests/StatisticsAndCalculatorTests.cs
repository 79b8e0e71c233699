/*
 * Checks the statistics page's time ranges and the BMI calculator's stored input. The statistics
 * test inserts weights straight into the program's database and reads the screens printed after
 * each range tap. The calculator test builds the page twice in the shared app on a fresh folder
 * and expects the second page to show what was typed into the first.
 */
using System;
using ELRITO.ic_db;
using ELRITO.ic_page;
using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace ELRITO.Tests
{
    public class StatisticsTests
    {
        [Fact]
        public void A_range_without_weights_shows_the_no_data_text_and_the_range_buttons_and_a_range_with_weights_the_chart()
        {
            string folder = AppRun.New_Data_Folder();
            AppRun.Run(folder, "type Name Anna", "type \"Your height\" 170", "tap Add person now");
            // false makes sqlite-net store DateTime values as text instead of ticks.
            using (var db = new SQLiteConnection(AppRun.Database(folder), false))
            {
                // The weights are 60 and 20 days old: 2W (14 days) holds neither of them, and 3M
                // (about 90 days) holds both.
                foreach (int days in new[] { 60, 20 })
                {
                    db.Insert(new table_weight_history { Person_ID = AppRun.Persons(folder)[0].Person_ID, Weight_History_UserWeightInKG = 72, Weight_History_UserBMI = 24.9, Weight_History_Insert_DateTime = DateTime.UtcNow.AddDays(-days), Weight_History_Status_For_Server = "Active" });
                }
            }

            string output = AppRun.Run(folder, "menu", "tap Statistics", "tap 2W", "tap 3M");

            // The output between the two taps, meaning the screens printed after tapping 2W.
            string after_2W = output.Substring(output.IndexOf("> tap 2W"), output.IndexOf("> tap 3M") - output.IndexOf("> tap 2W"));
            Assert.Contains("label \"No data for this period.\"", after_2W);
            Assert.Contains("label \"2W\"", after_2W);
            Assert.Contains("label \"3M\"", after_2W);
            // An empty range draws no chart but keeps the range buttons, so another range can
            // still be chosen.
            Assert.DoesNotContain("supportlinechartextended", after_2W);
            string after_3M = AppRun.Last_Screen(output);
            Assert.Contains("supportlinechartextended", after_3M);
            Assert.DoesNotContain("No data for this period.", after_3M);
        }
    }

    [Collection("app")]
    public class BMICalculatorTests
    {
        readonly AppFixture app;
        public BMICalculatorTests(AppFixture app) { this.app = app; }

        [Fact]
        public void A_weight_in_lb_and_its_unit_come_back_when_the_calculator_opens_again()
        {
            Phone.UseDataFolder(AppRun.New_Data_Folder());
            try
            {
                Phone.Run(() =>
                {
                    var page = new pageBMI_Calculator();
                    // The second choice of each picker is selected; for the weight picker that is
                    // "lb", as checked below.
                    page.FindByName<Picker>("UserHeightPicker").SelectedIndex = 1;
                    page.FindByName<Entry>("UserHeightFTEntry").Text = "5";
                    page.FindByName<Entry>("UserHeightINEntry").Text = "11";
                    // The kg value is typed before the switch to lb, and it is the lb value typed
                    // afterwards that must come back.
                    page.FindByName<Entry>("UserWeightKGEntry").Text = "80";
                    page.FindByName<Picker>("UserWeightPicker").SelectedIndex = 1;
                    page.FindByName<Entry>("UserWeightLBEntry").Text = "176";
                });

                var again = Phone.Run(() => new pageBMI_Calculator());
                Assert.Equal("lb", again.FindByName<Picker>("UserWeightPicker").SelectedItem);
                Assert.Equal("176", again.FindByName<Entry>("UserWeightLBEntry").Text);
                // 176 lb ≈ 79.8 kg and 5 ft 11 in = 71 in ≈ 180.3 cm, so BMI ≈ 79.8 / 1.803² ≈
                // 24.5.
                Assert.Equal("24.5", again.FindByName<Entry>("BMIEntry").Text);
            }
            finally
            {
                Phone.UseDataFolder(app.Data_Folder);
            }
        }
    }
}
