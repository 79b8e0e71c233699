/*
 * Tests side-menu navigation and weigh reminders. The menu tests run in the shared in-process app
 * and use On_Main_Page to switch it to the main page for a while, putting the first-start page
 * back afterwards so other tests in the collection find the state they expect. The reminder tests
 * either point the shared app at a fresh data folder for one test and back again, or run the
 * separate program and follow the schedule and cancel lines it prints.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using ELRITO.ic_page;
using PrivaLix;
using PrivaLix.db;
using PrivaLix.interfaces;
using PrivaLix.manager;
using PrivaLix.page;
using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace ELRITO.Tests
{
    [Collection("app")]
    public class MenuPageTests
    {
        readonly AppFixture app;
        public MenuPageTests(AppFixture app) { this.app = app; }

        /// <summary>
        /// Shows the main page with its side menu, as after the first setup, runs the steps, then
        /// puts the first-start page back for the other tests.
        /// </summary>
        static void On_Main_Page(Action Steps)
        {
            // Kept so that finally can put this same first-start page object back.
            Page first_start = Phone.MainPage;
            // With First_Setup_Finish true, Check_Flyout_Default_Page builds the main page with
            // its side menu instead of the first-start page.
            CoreRun.Save<bool>("First_Setup_Finish", true);
            try
            {
                Phone.Run(() => DependencyService.Get<IPage_Manager>().Check_Flyout_Default_Page());
                Steps();
            }
            finally
            {
                // Reset even when Steps throws, so the flag and the page do not carry over into
                // later tests.
                CoreRun.Save<bool>("First_Setup_Finish", false);
                Phone.Run(() => Application.Current.MainPage = first_start);
                // Idle lets the UI work queued by the page swap run before the next test starts.
                Phone.Idle();
            }
        }

        [Fact]
        public void A_menu_page_chosen_again_shows_while_on_the_stack_and_after_a_new_root_page()
        {
            On_Main_Page(() =>
            {
                // Settings is chosen a second time while it is still on the navigation stack below
                // About us.
                foreach (string line in new[] { "menu", "tap Settings", "tap About us", "menu", "tap Settings" }) { app.Screen.Do(line); }
                Assert.IsType<pageSettings>(Phone.VisiblePage);

                // A login builds a new root page and removes the login page, as CoreUserMaster does.
                app.Screen.Do("menu");
                app.Screen.Do("tap Log in");
                Phone.Run(() => { DependencyService.Get<IPage_Manager>().Check_Flyout_Default_Page(); CoreMenu.Remove("menu_user_login"); });
                app.Screen.Do("menu");
                app.Screen.Do("tap Log in");
                Assert.IsType<pageUser_Login>(Phone.VisiblePage);
            });
        }

        [Fact]
        public void Rate_app_opens_the_store_page_of_the_app_in_the_selected_language()
        {
            string output = AppRun.Run(AppRun.New_Data_Folder(), "type Name Anna", "type \"Your height\" 170", "tap Add person now", "menu", "tap Rate app", "wait 1");

            // "wait 1" gives the program time to print the open line. The pattern requires the
            // store URL with the app id and hl=en at the end of the line, en being the language
            // selected on a fresh install.
            Assert.Matches(@"open https://play\.google\.com/store/apps/details\?id=[\w.]+&hl=en\r?\n", output);
        }

        [Fact]
        public void A_menu_tap_on_an_area_without_a_menu_entry_does_not_block_later_taps()
        {
            On_Main_Page(() =>
            {
                var menu = Assert.IsType<menuSlideDefault>(Phone.MenuPage);
                // A row being rebound has no menu entry as its binding context for a moment.
                Phone.Run(() => typeof(menuSlideDefault).GetMethod("OnMenuSelected", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(menu, new object[] { new StackLayout(), EventArgs.Empty }));
                app.Screen.Do("menu");
                app.Screen.Do("tap Settings");
                Assert.IsType<pageSettings>(Phone.VisiblePage);
            });
        }
    }

    [Collection("app")]
    public class ReminderResyncTests
    {
        readonly AppFixture app;
        public ReminderResyncTests(AppFixture app) { this.app = app; }

        [Fact]
        public void A_reminder_resync_that_failed_does_not_stop_the_next_one()
        {
            // A fresh folder keeps these reminder rows apart from the shared app's data; finally
            // switches back to the fixture's folder.
            Phone.UseDataFolder(AppRun.New_Data_Folder());
            try
            {
                CoreRun.Save<bool>("Notification_Weigh", true);
                CoreRun.Save<string>("Notification_Interval_Weigh", "xD");   // an interval the resync fails on
                // This first resync is expected to fail on the interval; the test only requires
                // that the second resync still runs.
                Phone.Run(() => CoreNotification_Manager.Resync_Type_Notification("Weigh"));
                CoreRun.Save<string>("Notification_Interval_Weigh", "1D");
                CoreRun.Save<string>("Notification_Hour_Weigh", "06:45");
                Phone.Run(() => CoreNotification_Manager.Resync_Type_Notification("Weigh"));

                var reminders = CoreDB.Query<table_notification_list>("select * from notification_list where Notification_List_Type=?", new object[] { "Weigh" });
                Assert.NotEmpty(reminders);
                // Every Weigh row must carry the 06:45 time set before the second resync.
                Assert.All(reminders, row => Assert.Equal(new System.TimeSpan(6, 45, 0), row.Notification_List_DateTime_Local.TimeOfDay));
            }
            finally
            {
                Phone.UseDataFolder(app.Data_Folder);
            }
        }
    }

    public class RemindersTests
    {
        [Fact]
        public void Reminders_switched_on_and_then_off_leave_no_scheduled_notification()
        {
            string folder = AppRun.New_Data_Folder();
            string output = AppRun.Run(folder, "type Name Anna", "type \"Your height\" 170", "tap Add person now", "menu", "tap Notifications",
                "pick Interval \"Every 2 days\"", "pick Time 07:30", "pick Time 08:15", "tap Time to weigh yourself");

            // "07:30:00" shows that the first picked time was scheduled before the time changed to
            // 08:15.
            Assert.Contains("07:30:00", output);
            var scheduled = new HashSet<string>();
            // Each scheduled id is added to the set. Each cancelled id must remove an id scheduled
            // earlier, or the assertion fails and reports that output line.
            foreach (Match line in Regex.Matches(output, @"notification (\d+) (cancelled|'.*' scheduled)"))
            {
                if (line.Groups[2].Value == "cancelled") { Assert.True(scheduled.Remove(line.Groups[1].Value), line.Value); }
                else { scheduled.Add(line.Groups[1].Value); }
            }
            // After the last tap switches the reminders off, every scheduled id must have been
            // cancelled and the table must hold no reminder rows.
            Assert.Empty(scheduled);
            using var db = new SQLiteConnection(AppRun.Database(folder));
            Assert.Equal(0, db.ExecuteScalar<int>("select count(*) from notification_list"));
        }
    }
}
