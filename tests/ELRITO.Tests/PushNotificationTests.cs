/*
 * Feeds data messages into the shared app through the start program's "push" line and checks which
 * ones reach the local notification center and the notification_list table. The test switches to a
 * fresh data folder so the stored settings start as on a new install. It changes one setting at a
 * time between pushes and switches back to the fixture's folder in finally.
 */
using System.Linq;
using Plugin.LocalNotification;
using PrivaLix;
using PrivaLix.config;
using PrivaLix.db;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace ELRITO.Tests
{
    [Collection("app")]
    public class PushNotificationTests
    {
        readonly AppFixture app;
        public PushNotificationTests(AppFixture app) { this.app = app; }

        /// <summary>
        /// Shown notifications are found by title, so every push in the test uses a unique title.
        /// </summary>
        bool Shown(string Title) => NotificationCenter.Current.Notifications.Any(n => n.Title == Title);

        /// <summary>A Firebase data message delivered with the start program's "push" line.</summary>
        void Push(string Title, string Action, string Lang, string Extra = "")
        {
            // Extra is pasted into the payload object after Lang, so it must start with a comma.
            Assert.Equal("push delivered", app.Screen.Do("push {\"title\":\"" + Title + "\",\"message\":\"m\",\"payload\":{\"Action\":\"" + Action + "\",\"Lang\":\"" + Lang + "\"" + Extra + "}}"));
        }

        [Fact]
        public void Received_data_messages_are_shown_and_stored_only_when_the_filters_let_them_through()
        {
            // Settings of a fresh install: language en, advertising consent not stored.
            Phone.UseDataFolder(AppRun.New_Data_Folder());
            try
            {
                CoreRun.Save<string>("Language_Selected", "en");
                // A message with an empty Lang still shows, and its Link is passed on in the
                // notification's returning data.
                Push("push-just-show", "Notify_Just_Show", "", ",\"Link\":\"https://example.org/news\",\"ANA\":[]");
                var shown = NotificationCenter.Current.Notifications.Single(n => n.Title == "push-just-show");
                Assert.Contains("\"Link\":\"https://example.org/news\"", shown.ReturningData);
                Assert.Single(CoreDB.Query<table_notification_list>("select * from notification_list where Notification_List_Title=?", new object[] { "push-just-show" }));

                Push("push-lang-en", "Notification_Lang", "en");
                Assert.True(Shown("push-lang-en"));
                // Lang "DE" does not match the selected en, so this message must stay hidden,
                // while "EN" in capitals is expected to match.
                Push("push-lang-de", "Notification_Lang", "DE");
                Push("push-no-action", "", "EN");
                // ANA lists the lowercase system name plus this app's version, which excludes this
                // install.
                Push("push-excluded-version", "Notify_Just_Show", "EN", ",\"ANA\":[\"" + CoreConfig.Operation_System_String.ToLower() + CoreConfig.APP_Version + "\"]");
                Push("push-other-version", "Notification_Version", "EN", ",\"Version\":\"android1\"");
                // Without consent an advertising message must not show; with consent it shows on
                // the advertising channel.
                CoreRun.Save<bool>("Mobile_Device_Allowed_Commercial", false);
                Push("push-ad-no-consent", "Advertise", "EN");
                CoreRun.Save<bool>("Mobile_Device_Allowed_Commercial", true);
                Push("push-ad-en", "Advertise", "EN");
                Push("push-ad-de", "Advertise", "DE");
                Assert.Equal(CorePushConfig.Notification_ID_Advertise, NotificationCenter.Current.Notifications.Single(n => n.Title == "push-ad-en").Android.ChannelId);
                // With general notifications off, even a plain show message is dropped.
                CoreRun.Save<bool>("Notification_Show_General", false);
                Push("push-general-off", "Notify_Just_Show", "EN");

                // Every filtered message must be neither shown nor stored.
                foreach (string hidden in new[] { "push-lang-de", "push-no-action", "push-excluded-version", "push-other-version", "push-ad-de", "push-ad-no-consent", "push-general-off" })
                {
                    Assert.False(Shown(hidden), hidden);
                    Assert.Empty(CoreDB.Query<table_notification_list>("select * from notification_list where Notification_List_Title=?", new object[] { hidden }));
                }
            }
            finally
            {
                Phone.UseDataFolder(app.Data_Folder);
            }
        }
    }
}
