/*
 * Runs the persons page through the separate program: it adds, edits and deletes persons and has
 * bad input rejected, then checks the stored rows. The first test runs the program inside a task
 * with its own time limit, because Run reads stdout to the end before its timeout check and so
 * would not return if the program hung.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace ELRITO.Tests
{
    public class PersonTests
    {
        [Fact]
        public void Persons_page_adds_edits_and_deletes_persons_and_rejects_a_missing_name_or_a_low_height()
        {
            string folder = AppRun.New_Data_Folder();
            // A delete question that blocks the UI thread hangs the program: fail instead of waiting.
            var run = Task.Run(() => AppRun.Run(folder,
                "type Name Anna", "type \"Your height\" 170", "tap Add person now", "menu", "tap Persons",
                "tap Add new person", "type Name Bert", "type \"Your height\" 182", "type \"Target weight\" 80", "tap Add person now",
                "tap Add new person", "type Name Clara", "pick cm ft + in", "type ft 5", "type in 4", "tap Add person now",
                "tap Bert", "type \"Your height\" 185", "tap Save changes",
                "tap Clara", "tap Delete person", "answer No", "tap Clara", "tap Delete person", "answer Yes",
                "tap Add new person", "type \"Your height\" 170", "tap Add person now", "answer OK",
                "type Name Dora", "type \"Your height\" 5", "tap Add person now", "answer OK", "back"));
            // Three minutes, which is longer than Run's own two-minute limit.
            Assert.True(run.Wait(TimeSpan.FromMinutes(3)), "the start program hung");
            string output = run.Result;

            Assert.Contains("answered \"No\"", output);
            Assert.Contains("answered \"Yes\"", output);
            Assert.Contains("dialog [alert] \"Notice\" \"Please enter a name.\"", output);
            // The add without a name gives the name message; Dora's height of 5 is typed while cm
            // is selected and gives the cm message.
            Assert.Contains("dialog [alert] \"Notice\" \"Please enter the height in cm.\"", output);

            var persons = AppRun.Persons(folder).ToDictionary(p => p.Person_Name);
            // Clara is still in the table after her delete, because the row is kept and marked
            // "Delete", as checked below.
            Assert.Equal(new[] { "Anna", "Bert", "Clara" }, persons.Keys.OrderBy(n => n));
            Assert.Equal(185, persons["Bert"].Person_HeightInCM);
            Assert.Equal(80, persons["Bert"].Person_Target_WeightInKG);
            Assert.Equal("ft + in", persons["Clara"].Person_HeightPicker);
            // 5 ft 4 in = 64 in, and 64 × 2.54 = 162.56, which is stored as 162.6.
            Assert.Equal(162.6, persons["Clara"].Person_HeightInCM);
            Assert.Equal("Active", persons["Bert"].Person_Status_For_Server);
            Assert.Equal("Delete", persons["Clara"].Person_Status_For_Server);

            string screen = AppRun.Last_Screen(output);
            Assert.Contains("[indexDefault > NavigationPage > pageMain]", screen);
            // Only Anna and Bert are listed; Clara's row, marked "Delete", is left out of the main
            // page's list.
            Assert.Contains("items: Anna - (Age: 0 / Height: 170 cm), Bert - (Age: 0 / Height: 185 cm)\n", screen);
        }

        [Fact]
        public void Editing_a_person_keeps_its_own_sex_and_reads_a_decimal_comma_in_the_height()
        {
            string folder = AppRun.New_Data_Folder();
            AppRun.Run(folder, "type Name Anna", "type \"Your height\" 170", "tap Add person now", "menu", "tap Persons",
                "tap Add new person", "type Name Berta", "tap fas-venus", "type \"Your height\" 182", "tap Add person now",
                "tap Anna", "type \"Your height\" 180,5", "tap Save changes");

            var anna = AppRun.Persons(folder).Single(p => p.Person_Name == "Anna");
            // Berta was added with the venus icon, and Anna must keep her own "m" after being
            // edited.
            Assert.Equal("m", anna.Person_Sex);
            // "180,5" is read as 180.5 cm; 180.5 / 2.54 = 71.06 in, which rounds to 71 in = 5 ft
            // 11 in.
            Assert.Equal((180.5, 5.0, 11.0), (anna.Person_HeightCM, anna.Person_HeightFT, anna.Person_HeightIN));
        }
    }
}
