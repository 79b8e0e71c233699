using System.Linq;
using SQLite;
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
            var dates = db.QueryScalars<string>("select Notification_List_DateTime_Local from notification_list where Notification_List_Type = ?", "Weigh");
            Assert.NotEmpty(dates);
            Assert.All(dates, date => Assert.EndsWith("T07:30:00.000", date));
            var days = dates.Select(System.DateTime.Parse).OrderBy(date => date).ToList();
            Assert.All(days.Skip(1).Zip(days), pair => Assert.Equal(2, (pair.First - pair.Second).TotalDays));
        }
    }
}
