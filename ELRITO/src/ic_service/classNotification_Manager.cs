/*
 * Schedules the weigh reminder notifications. Check_All_Notification runs on a background task.
 * When the "Notification_Weigh" setting is on and CoreClock.checkDaysDiffs accepts the stored last
 * resync time against 7 days, it asks CoreNotification_Manager to resync the "Weigh" type.
 * Create_Type_Notification turns the "Notification_Hour_Weigh" setting into a time of day. It then
 * sends one local notification at that time for each date the given interval yields, skipping
 * times already past. Both methods report exceptions to Sentry instead of throwing them.
 */
using PrivaLix;
using PrivaLix.config;
using PrivaLix.debug;
using PrivaLix.helper;
using PrivaLix.interfaces;
using PrivaLix.manager;
using PrivaLix.viewmodel;
using System;
using System.Drawing;
using System.Threading.Tasks;

[assembly: Dependency(typeof(ELRITO.ic_service.classNotification_Manager))]
namespace ELRITO.ic_service
{
    class classNotification_Manager : INotification_Manager
    {
        public void Check_All_Notification()
        {
            CoreLog.debug("classNotification_Manager Check_All_Notification start", false);
            // The method returns before the check has run, so callers cannot await it and failures
            // show up only in the Sentry report.
            Task.Run(async () =>
            {
                try
                {

                    // Track is opened with true here and closed with false at the end; an
                    // exception in between means the closing call is never made.
                    CorePerformance.Track("App Check_Sync_Notification", true);

                    if (CoreRun.Get<bool>("Notification_Weigh", null) == true)
                    {
                        DateTime Notification_Weigh_Last_Sync_DateTime = CoreRun.Get<DateTime>("Notification_Weigh_Last_Sync_DateTime", null);
                        if (CoreClock.checkDaysDiffs(Notification_Weigh_Last_Sync_DateTime, CoreClock.Clock_Format_UTC, 7))
                        {
                            CoreNotification_Manager.Resync_Type_Notification("Weigh");
                        }
                    }

                    CorePerformance.Track("App Check_Sync_Notification", false);
                } catch (Exception e)
                {
                    CoreExceptionHandler.SentryException(e);
                }
            });
        }

        public void Create_Type_Notification(string Notification_Type_In, viewmodelCoreNotification_Interval CoreNotification_Interval_In)
        {
            CoreLog.debug("classNotification_Manager Create_Type_Notification "+Notification_Type_In+" start", false);
            try
            {
                // The setting holds hours and minutes, and appending ":00" adds the seconds
                // TimeSpan.Parse needs. Example: "08:30" becomes "08:30:00", which is 30600
                // seconds. The setting is read before the type check, so a missing or malformed
                // value throws here and no notification is sent for any type.
                double notificationTime = Math.Round(TimeSpan.Parse(CoreRun.Get<string>("Notification_Hour_Weigh") + ":00").TotalSeconds, 0);

                CoreLog.debug("SyncNotification add seconds " + notificationTime.ToString(), false);

                // Only the "Weigh" type is handled; for any other type nothing happens after the
                // parse.
                if(Notification_Type_In == "Weigh" && CoreRun.Get<bool>("Notification_Weigh", null) == true)
                {
                    CoreLog.debug("SyncNotification Resync add Weigh", false);
                    CoreLog.debug("SyncNotification Resync add Weigh to notification list", false);
                    foreach (var day in CoreClock.EachInterval(CoreNotification_Interval_In.Interval_Run, CoreNotification_Interval_In.Interval_Start_DateTime,CoreNotification_Interval_In.Interval_End_DateTime, CoreClock.Clock_Format_Local))
                    {
                        CoreLog.debug("SyncNotification Resync add Weigh to notification list " + day.ToString(), false);
                        DateTime notificationDateTime = day.AddSeconds(notificationTime);
                        CoreLog.debug("SyncNotification Resync add Weigh notification in " + notificationDateTime.ToString(), false);
                        // Only future times are scheduled. Example: a day value at 00:00 plus
                        // 30600 seconds gives 08:30; if the local clock already reads 09:00 that
                        // day, the reminder is logged and dropped.
                        if (notificationDateTime > CoreClock.DateTimeNow(CoreClock.Clock_Format_Local))
                        {
                            CoreLog.debug("SyncNotification Resync can add Weigh notification in " + notificationDateTime.ToString(), false);
                            // The interval's Interval_In value travels with each notification,
                            // together with its type, and the time is given in local time.
                            CoreNotification.Send(new NotificationB7
                            {
                                Channel_ID = CorePushConfig.Notification_ID_Global,
                                Color = System.Drawing.Color.LightBlue.ToArgb(),
                                Icon = "notification_icon",
                                Title = Translator.Instance["App_Name"],
                                Message = Translator.Instance["Notification_Time_To_Weigh"],
                                Vibrate = true,
                                Notify_DateTime_Local = notificationDateTime,
                                Notification_Type = Notification_Type_In,
                                Notification_Interval = CoreNotification_Interval_In.Interval_In
                            });
                        } else
                        {
                            CoreLog.debug("SyncNotification Resync not add Weigh notification in " + notificationDateTime.ToString(), false);
                        }
                    }
                }
            } catch (Exception e)
            {
                CoreExceptionHandler.SentryException(e);
            }
        }
    }
}
