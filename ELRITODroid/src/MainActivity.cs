/*
 * Starts the app's single Android activity. It initializes the app core, Essentials, Forms, icon,
 * layout and ad libraries, then loads the Forms App and hands the launch intent to the push and
 * local notification handlers. Each step is timed with paired start and stop CorePerformance
 * calls. The activity also routes later intents, back presses and permission results to those
 * libraries.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Plugin.FirebasePushNotification;
using System.Threading.Tasks;
using Xamarin.Forms.Platform.Android;
using Plugin.Iconize;
using PrivaLix;
using PrivaLix.debug;
using Xamarin.Forms;
using Plugin.LocalNotification;
using Android.Gms.Ads;
using System;

namespace ELRITO.Droid
{
    /// <summary>
    /// SingleInstance makes a relaunch deliver its intent to OnNewIntent instead of creating a
    /// second activity. Declaring orientation and screen-size changes keeps rotation from
    /// recreating the activity and rerunning OnCreate.
    /// </summary>
    [Activity(Icon = "@mipmap/elvedor_launcher", Theme = "@style/MainTheme", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, LaunchMode = LaunchMode.SingleInstance)]
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            CorePerformance.Track("MainActivity OnCreate", true);
            CorePerformance.Track("Full Application", true);
            // These layout ids must be set before base.OnCreate, which reads them. Iconize.Init
            // below receives the same values.
            TabLayoutResource = Resource.Layout.Tabs;
            ToolbarResource = Resource.Layout.Toolbar;

            base.OnCreate(savedInstanceState);
            try
            {
                CorePerformance.Track("MainActivity OnCreate PrivaLix", true);
                // Config is overwritten for Android before the core starts. The Started check
                // creates CoreRun only once, even if MainApplication or an earlier launch already
                // started it.
                Config.OverwriteMaster(CoreDevice.Android);
                if (!CoreRun.Started)
                {
                    new CoreRun();
                }
                CorePerformance.Track("MainActivity OnCreate PrivaLix", false);

                CorePerformance.Track("MainActivity OnCreate Essentials", true);
                Xamarin.Essentials.Platform.Init(this, savedInstanceState);
                CorePerformance.Track("MainActivity OnCreate Essentials", false);

                CorePerformance.Track("MainActivity OnCreate Forms", true);
                // Forms flags must be set before Forms.Init, or the experimental brush feature
                // stays off.
                Xamarin.Forms.Forms.SetFlags("Brush_Experimental");
                Xamarin.Forms.Forms.Init(this, savedInstanceState);
                CorePerformance.Track("MainActivity OnCreate Forms", false);

                CorePerformance.Track("MainActivity OnCreate Iconize", true);
                Iconize.Init(ToolbarResource, TabLayoutResource);
                CorePerformance.Track("MainActivity OnCreate Iconize", false);

                CorePerformance.Track("MainActivity OnCreate Forms9Patch", true);
                Forms9Patch.Droid.Settings.Initialize(this);
                CorePerformance.Track("MainActivity OnCreate Forms9Patch", false);

                UltimateXF.Droid.UltimateXFSettup.Initialize(this);

                // Ads start on a thread-pool task so OnCreate does not wait for MobileAds. The
                // Initialize_Start and Initialize_Finish flags let other code see how far that
                // setup has got.
                if (NoAdsView.LoadAdmob())
                {
                    Task.Run(async () =>
                    {
                        CoreAds.CoreAds_Property.Initialize_Start = true;
                        CorePerformance.Track("MainActivity OnCreate Ads", true);
                        MobileAds.Initialize(ApplicationContext);
                        CorePerformance.Track("MainActivity OnCreate Ads", false);
                        CoreAds.CoreAds_Property.Initialize_Finish = true;
                    });
                }
                
                CorePerformance.Track("MainActivity OnCreate LoadApplication", true);
                // The Forms App is loaded only after every library above is initialized, because
                // pages built by App may rely on them.
                LoadApplication(new App());
                CorePerformance.Track("MainActivity OnCreate LoadApplication", false);

                CorePerformance.Track("MainActivity OnCreate FirebasePushNotificationManager.ProcessIntent", true);
                // The intent that launched the activity goes to both notification libraries, so a
                // tap that cold-started the app is still handled.
                FirebasePushNotificationManager.ProcessIntent(this, Intent, true);
                CorePerformance.Track("MainActivity OnCreate FirebasePushNotificationManager.ProcessIntent", false);

                NotificationCenter.NotifyNotificationTapped(Intent);
            }
            catch (Exception e)
            {
                CoreExceptionHandler.SentryException(e);
            }
            CorePerformance.Track("MainActivity OnCreate", false);
            CorePerformance.Track("Full Application", false);
            CorePerformance.Performance_Complete();
        }

        /// <summary>
        /// Because of SingleInstance, notification taps that arrive while the activity exists come
        /// here. The local handler runs first, then Firebase.
        /// </summary>
        protected override void OnNewIntent(Android.Content.Intent intent)
        {
            base.OnNewIntent(intent);
            try
            {
                NotificationCenter.NotifyNotificationTapped(intent);
                FirebasePushNotificationManager.ProcessIntent(this, intent, true);
            }
            catch (Exception e)
            {
                CoreExceptionHandler.SentryException(e);
            }
        }

        public override void OnBackPressed()
        {
            try
            {
                // The default back action is passed as a callback, so it runs only if CoreLayer
                // invokes it.
                CoreLayer.SendBackPressed(() => base.OnBackPressed());
            }
            catch (Exception e)
            {
                CoreExceptionHandler.SentryException(e);
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Essentials gets the permission results first so that its pending permission requests
            // can complete.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Android.Content.Intent intent)
        {
            base.OnActivityResult(requestCode, resultCode, intent);
        }
    }
}
