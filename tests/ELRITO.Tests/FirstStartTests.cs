/*
 * Checks the first-start page, where the first person is entered before the main page opens. One
 * class uses the shared in-process app of the "app" collection and reads its dialogs directly. The
 * other class starts the separate program on a new data folder for each test, then inspects its
 * printed screens, its SQLite rows and its preferences.json. Together they cover input checks,
 * storing heights in cm and in feet and inches, the database update, the language layer, the back
 * button and the unit conversions of classBMI_Check.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using ELRITO.ic_class;
using SQLite;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace ELRITO.Tests
{
    [Collection("app")]
    public class FirstStartChecksTests
    {
        readonly AppFixture app;
        public FirstStartChecksTests(AppFixture app) { this.app = app; }

        [Fact]
        public void Missing_name_or_height_shows_its_error_and_stores_nothing()
        {
            // Each check leaves the other field filled, so only one error can show at a time.
            app.Screen.Do("type Name \"\"");
            app.Screen.Do("type \"Your height\" 170");
            app.Screen.Do("tap Add person now");
            Assert.Equal("Please enter a name.", Phone.Dialogs.Last().Message);

            app.Screen.Do("type Name Anna");
            app.Screen.Do("type \"Your height\" \"\"");
            app.Screen.Do("tap Add person now");
            Assert.Equal("Please enter a height.", Phone.Dialogs.Last().Message);

            // Neither rejected tap may store a row or leave the first-start page.
            Assert.Empty(AppRun.Persons(app.Data_Folder));
            Assert.IsType<ELRITO.ic_page.pageFirst_Start>(Phone.VisiblePage);
        }
    }

    public class FirstStartTests
    {
        [Fact]
        public void First_person_in_cm_opens_the_main_page_with_the_side_menu_and_later_starts_open_it_directly()
        {
            string folder = AppRun.New_Data_Folder();
            // The final "menu" line opens the side menu, so the last screen dump includes entries
            // such as "Weight history".
            string output = AppRun.Run(folder, "type Name Anna", "type \"Your height\" 170", "tap Add person now", "menu");

            string screen = AppRun.Last_Screen(output);
            Assert.Contains("[indexDefault > NavigationPage > pageMain]", screen);
            Assert.Contains("label \"Weight history\"", screen);
            var person = Assert.Single(AppRun.Persons(folder));
            Assert.Equal("Anna", person.Person_Name);
            Assert.Equal(170, person.Person_HeightInCM);
            // A new person gets "Active" as its status for the server.
            Assert.Equal("Active", person.Person_Status_For_Server);

            // A second process on the same folder skips first start and opens the main page
            // directly.
            Assert.Contains("[indexDefault > NavigationPage > pageMain]", AppRun.Last_Screen(AppRun.Run(folder, "show")));
        }

        [Fact]
        public void A_database_from_an_older_version_closed_without_journal_files_is_updated_and_keeps_its_rows()
        {
            string folder = AppRun.New_Data_Folder();
            AppRun.Run(folder, "type Name Anna", "type \"Your height\" 170", "tap Add person now");
            // An older version's row and version number; closing the file removes its -wal and -shm.
            using (var db = new SQLiteConnection(AppRun.Database(folder))) { db.Execute("update person_list set Person_Status_For_Server = NULL"); }
            string preferences = Path.Combine(folder, "preferences.json");
            JsonNode stored = JsonNode.Parse(File.ReadAllText(preferences));
            // Setting the stored DB_Version back to 20 makes the next start treat the file as an
            // older database and run its update; that update is expected to refill the NULL status
            // with "Active" and keep the row.
            stored["DB_Version"]["Value"] = "20";
            File.WriteAllText(preferences, stored.ToJsonString());
            // Precondition: the database file is on disk without a -wal journal before the update
            // runs.
            Assert.False(File.Exists(AppRun.Database(folder) + "-wal"));

            AppRun.Run(folder, "show");

            var person = Assert.Single(AppRun.Persons(folder));
            Assert.Equal("Anna", person.Person_Name);
            Assert.Equal("Active", person.Person_Status_For_Server);
        }

        [Fact]
        public void First_person_in_feet_and_inches_is_stored_in_both_units()
        {
            string folder = AppRun.New_Data_Folder();
            // Trace: 5 ft 7 in = 67 in, and 67 × 2.54 = 170.18, which is stored as 170.2.
            string output = AppRun.Run(folder, "type Name Ben", "pick \"picker 1\" \"ft + in\"", "type \"entry 2\" 5", "type \"entry 3\" 7", "tap Add person now");

            Assert.Contains("[indexDefault > NavigationPage > pageMain]", AppRun.Last_Screen(output));
            var person = Assert.Single(AppRun.Persons(folder));
            Assert.Equal("ft + in", person.Person_HeightPicker);
            Assert.Equal(5, person.Person_HeightFT);
            Assert.Equal(7, person.Person_HeightIN);
            Assert.Equal(170.2, person.Person_HeightInCM);
        }

        [Fact]
        public void Language_picker_opens_the_language_layer_and_sets_the_tapped_language()
        {
            string folder = AppRun.New_Data_Folder();
            // "show" prints the screen while the language layer is still open, so the full output
            // contains the layer but the last screen, printed after tapping Deutsch, does not.
            string output = AppRun.Run(folder, "tap Language", "show", "tap Deutsch");

            Assert.Contains("layer 1: layerLanguage_Change", output);
            string screen = AppRun.Last_Screen(output);
            Assert.DoesNotContain("layerLanguage_Change", screen);
            Assert.Contains("label \"Deutsch\"", screen);
            using var preferences = System.Text.Json.JsonDocument.Parse(File.ReadAllText(Path.Combine(folder, "preferences.json")));
            // The chosen language is stored as the code "de".
            Assert.Equal("de", preferences.RootElement.GetProperty("Language_Selected").GetProperty("Value").GetString());
        }

        [Fact]
        public void Back_press_closes_the_open_layer_first_and_then_ends_the_app()
        {
            string output = AppRun.Run(AppRun.New_Data_Folder(), "tap Language", "back", "show", "back");

            // This slice of the output runs from "> back" up to "> show": the first back press
            // must close the layer without ending the app, and only the second press may end it.
            string after_first_back = output.Substring(output.IndexOf("> back"), output.IndexOf("> show") - output.IndexOf("> back"));
            Assert.DoesNotContain("layerLanguage_Change", after_first_back);
            Assert.DoesNotContain("the app has ended", after_first_back);
            Assert.Contains("back: the app has ended", output.Substring(output.IndexOf("> show")));
        }

        [Fact]
        public void Height_and_weight_convert_between_units()
        {
            var metric = new classBMI_Check("cm", "170", "", "", "kg", "70", "");
            Assert.Equal(5, metric.UserHeightFTDouble);   // 170 / 2.54 = 66.93 in, 67 in = 5 ft 7 in
            Assert.Equal(7, metric.UserHeightINDouble);
            Assert.Equal(154.3, metric.UserWeightLBDouble); // 70 / 0.45359237 = 154.32
            Assert.True(metric.Can_Calculate);

            var imperial = new classBMI_Check("ft + in", "", "5", "7", "lb", "", "150");
            Assert.Equal(170.2, imperial.UserHeightInCMDouble); // 67 * 2.54 = 170.18
            Assert.Equal(68, imperial.UserWeightInKGDouble);    // 150 * 0.45359237 = 68.04

            // A height that is not a number cannot be parsed, so no BMI can be calculated.
            Assert.False(new classBMI_Check("cm", "abc", "", "", "kg", "", "").Can_Calculate);
        }
    }
}
