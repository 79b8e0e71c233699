/*
 * Each test runs scripted user steps through AppRun on a new data folder and checks three things:
 * the person row from AppRun.Persons, the newest weight_history row read straight from the SQLite
 * database, and the screens and dialogs printed in the run's output. Step lists are joined with
 * Concat into one run. A later Run on the same folder carries on from the data the earlier run
 * saved.
 */
using System.Linq;
using SQLite;
using Xunit;

namespace ELRITO.Tests
{
    /// <summary>
    /// Add a weight on the main page's layer and delete one in the weight history, run from the
    /// start program on a fresh data folder each.
    /// </summary>
    public class AddWeightTests
    {
        /// <summary>
        /// Creates Anna, 1.70 m tall with a target of 70, and picks no unit. The BMI values below
        /// divide by 1.70² = 2.89.
        /// </summary>
        static readonly string[] First_Start = { "type Name Anna", "type \"Your height\" 170", "type \"Target weight\" 70", "tap Add person now" };

        /// <summary>
        /// Picks the unit in "picker 2" before typing the value into "entry 1" and saving. No
        /// person is picked, so each test that uses it has a single person.
        /// </summary>
        static string[] Add_Weight(string Weight, string Unit = "kg") =>
            new[] { "tap Enter your current weight", "pick \"picker 2\" " + Unit, "type \"entry 1\" " + Weight, "tap Save weight" };

        static ELRITO.ic_db.table_weight_history Newest_Weight(string Data_Folder)
        {
            using var db = new SQLiteConnection(AppRun.Database(Data_Folder));
            // Takes the newest row by insert time rather than by ID. Single fails the test when
            // the table is empty.
            return db.Query<ELRITO.ic_db.table_weight_history>("select * from weight_history order by Weight_History_Insert_DateTime desc limit 1").Single();
        }

        [Fact]
        public void Two_weights_update_the_person_and_a_weight_in_pounds_is_compared_in_the_persons_unit()
        {
            string folder = AppRun.New_Data_Folder();
            AppRun.Run(folder, First_Start.Concat(Add_Weight("80")).Concat(Add_Weight("78.5")).ToArray());

            var person = Assert.Single(AppRun.Persons(folder));
            Assert.Equal("78.5 kg", person.Person_Weight_Last);
            // 78.5 / 2.89 = 27.16, kept to one decimal. The difference on the next line is 78.5 −
            // 80.
            Assert.Equal("27.2", person.Person_BMI_Last);
            Assert.Equal("-1.5 kg", person.Person_Weight_Last_Diff);
            Assert.Equal("Green", person.Person_Weight_Last_Diff_Color);

            AppRun.Run(folder, Add_Weight("170", "lb"));

            var newest = Newest_Weight(folder);
            Assert.Equal("lb", newest.Weight_History_UserWeightPicker);
            Assert.Equal(77.1, newest.Weight_History_UserWeightInKG); // 170 * 0.45359237 = 77.11
            person = Assert.Single(AppRun.Persons(folder));
            // The last weight keeps the unit it was entered in, while the difference stays in
            // kilograms.
            Assert.Equal("170 lb", person.Person_Weight_Last);
            Assert.Equal("-1.4 kg", person.Person_Weight_Last_Diff);  // 77.1 - 78.5
        }

        [Fact]
        public void Deleting_the_newest_weight_in_the_history_recalculates_the_person()
        {
            string folder = AppRun.New_Data_Folder();
            string output = AppRun.Run(folder, First_Start.Concat(Add_Weight("80")).Concat(Add_Weight("78.5"))
                .Concat(new[] { "menu", "tap Weight history", "tap \"78.5 kg\"", "answer Yes", "back" }).ToArray());

            // With 78.5 deleted, 80 is the newest weight again. The BMI is 80 / 2.89 = 27.68,
            // shown as 27.7, and with one weight left there is no difference to show.
            Assert.Contains("label \"80 kg\"", AppRun.Last_Screen(output));
            var person = Assert.Single(AppRun.Persons(folder));
            Assert.Equal("80 kg", person.Person_Weight_Last);
            Assert.Equal("27.7", person.Person_BMI_Last);
            Assert.Equal("", person.Person_Weight_Last_Diff);
        }

        [Fact]
        public void Deleting_all_weights_blanks_the_person_on_the_main_page()
        {
            string folder = AppRun.New_Data_Folder();
            string output = AppRun.Run(folder, First_Start.Concat(Add_Weight("80")).Concat(Add_Weight("78.5"))
                .Concat(new[] { "menu", "tap Weight history", "tap Delete all weights", "answer Yes", "back" }).ToArray());

            Assert.DoesNotContain("78.5 kg", AppRun.Last_Screen(output));
            var person = Assert.Single(AppRun.Persons(folder));
            // All four derived fields go back to empty strings, not zero.
            Assert.Equal(new[] { "", "", "", "" }, new[] { person.Person_Weight_Last, person.Person_BMI_Last, person.Person_Weight_Last_Diff, person.Person_Target_Weight_Diff });
        }

        [Fact]
        public void A_closed_add_weight_layer_no_longer_checks_its_entry_when_the_person_changes()
        {
            // Bert is added from the persons page. The add-weight layer then gets "abc", the
            // dialog it raises is answered, and the layer is closed before Bert is picked on the
            // main page.
            string output = AppRun.Run(AppRun.New_Data_Folder(), First_Start.Concat(new[] {
                "menu", "tap Persons", "tap Add new person", "type Name Bert", "type \"Your height\" 182", "tap Add person now", "back",
                "tap Enter your current weight", "type \"entry 1\" abc", "answer OK", "back", "pick \"picker 1\" Bert" }).ToArray());

            // Only the output after the last pick step counts, so the dialog answered for "abc"
            // earlier does not match.
            Assert.DoesNotContain("dialog", output.Substring(output.LastIndexOf("> pick")));
        }

        [Fact]
        public void A_target_in_pounds_is_drawn_in_kilograms_like_the_weight_points()
        {
            string output = AppRun.Run(AppRun.New_Data_Folder(), "type Name Bert", "type \"Your height\" 180", "pick \"picker 2\" lb", "type \"Target weight\" 165",
                "tap Add person now", "tap Enter your current weight", "pick \"picker 2\" lb", "type \"entry 1\" 185", "tap Save weight", "tap checkbox");

            // 185 × 0.45359237 = 83.91 and 165 × 0.45359237 = 74.84, both shown to one decimal.
            Assert.Contains("[UltimateXF]   : 83.9\n", output);  // 185 lb
            Assert.Contains("[UltimateXF]   : 74.8 ", output);   // 165 lb, not 165
        }
    }
}
