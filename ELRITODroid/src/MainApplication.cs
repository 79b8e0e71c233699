/*
 * Application-level startup that runs before any activity and prepares push notifications. It
 * registers handlers for token refresh, notification receipt and local notification taps. The
 * Firebase handlers reapply the Android Config when CoreRun has not started, because they can fire
 * while no activity is running. All setup errors are reported and swallowed.
 */
using System;

using Android.App;
using Android.Runtime;
using Plugin.FirebasePushNotification;

using PrivaLix;
using PrivaLix.debug;
using Plugin.LocalNotification;

namespace ELRITO.Droid
{
    [Application]
    public class MainApplication : Application
    {
        /// <summary>
        /// Xamarin.Android needs this handle constructor to create the managed instance for the
        /// Java-side Application.
        /// </summary>
        public MainApplication(IntPtr handle, JniHandleOwnership transer) : base(handle, transer)
        {
        }

        public override void OnCreate()
        {
            CorePerformance.Track("MainApplication OnCreate", true);
            base.OnCreate();
            // Config is set before the push setup below runs.
            Config.OverwriteMaster(CoreDevice.Android);
            CorePerformance.Track("MainApplication OnCreate CrossFirebasePushNotification", true);
            try
            {
                CorePushStart.Start_Android();
                CorePerformance.Track("MainApplication OnCreate FirebasePushNotificationManager.Initialize", true);
                FirebasePushNotificationManager.Initialize(this, false, false, true);
                CorePerformance.Track("MainApplication OnCreate FirebasePushNotificationManager.Initialize", false);
                CrossFirebasePushNotification.Current.OnTokenRefresh += (s, p) =>
                {
                    if(!CoreRun.Started)
                    {
                        Config.OverwriteMaster(CoreDevice.Android);
                    }
                    CoreNotification_Center.Notification_Token_CoU(p); 
                };

                // Taps on local notifications go to CoreNotification_Open. MainActivity triggers
                // this event through NotifyNotificationTapped.
                NotificationCenter.Current.NotificationTapped += (NotificationTappedEventArgs e) => { CoreNotification_Open.Delegate(e); };
                CrossFirebasePushNotification.Current.OnNotificationReceived += (s, p) =>
                {
                    if (!CoreRun.Started)
                    {
                        Config.OverwriteMaster(CoreDevice.Android);
                    }
                    CoreNotification_Received.Received(p); 
                };
            }
            catch (Exception e)
            {
                CoreExceptionHandler.SentryException(e);
            }
            CorePerformance.Track("MainApplication OnCreate CrossFirebasePushNotification", false);
            CorePerformance.Track("MainApplication OnCreate", false);
        }
    }
}
