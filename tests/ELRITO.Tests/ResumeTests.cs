/*
 * Checks behaviour around the app going to sleep and coming back. One test drives the program
 * through sleep and resume and then reads the reminder rows it stored. The other posts a
 * person-list change from a worker thread inside the shared app and pauses the activity before
 * that posted change runs.
 */
using System.Linq;
using System.Threading.Tasks;
using PrivaLix;
using SQLite;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace ELRITO.Tests
{
    public class ResumeTests
    {
        [Fact]
        public void A_reminder_change_after_the_app_comes_back_from_the_background_reschedules()
        {
            string folder = AppRun.New_Data_Folder();
            AppRun.Run(folder, "type Name Anna", "type \"Your height\" 170", "tap Add person now",
                "sleep", "resume", "menu", "tap Notifications", "pick Interval \"Every 2 days\"", "pick Time 07:30");

            using var db = new SQLiteConnection(AppRun.Database(folder));
            // The dates are read as raw strings so the exact stored text can be checked.
            var dates = db.QueryScalars<string>("select Notification_List_DateTime_Local from notification_list where Notification_List_Type = ?", "Weigh");
            Assert.NotEmpty(dates);
            Assert.All(dates, date => Assert.EndsWith("T07:30:00.000", date));
            var days = dates.Select(System.DateTime.Parse).OrderBy(date => date).ToList();
            // Zip pairs each date with the one before it; with "Every 2 days", neighbouring
            // reminders must be exactly 2 days apart.
            Assert.All(days.Skip(1).Zip(days), pair => Assert.Equal(2, (pair.First - pair.Second).TotalDays));
        }
    }

    [Collection("app")]
    public class SleepTests
    {
        [Fact]
        public void A_person_list_change_posted_just_before_the_app_goes_to_sleep_does_not_fail_on_the_UI_thread()
        {
            int errors = Phone.Errors.Count;
            try
            {
                // A sync on a worker thread posts the change; the app goes to sleep before the post runs.
                Phone.Run(() => { Task.Run(() => CoreViewmodel.CoreUserList_Instance.OnPropertyChanged("person_list")).Wait(); Phone.Activity.PerformPause(); });
                Phone.Idle();
                // No new error may be recorded while the queue drains.
                Assert.Equal(errors, Phone.Errors.Count);
            }
            finally
            {
                // The activity is resumed so later tests in the collection find the app active.
                Phone.Resume();
            }
        }
    }
}
