/*
 * Decides at startup which single promotional overlay, if any, to show, and opens overlay pages
 * and interstitial ads on the UI thread. Init starts Init_Real on a background task. Init_Real
 * tries the interstitial first, then a two-hour gap since the last overlay, then the No_Ads,
 * rating, registration, Facebook and app-recommendation checks in that order. Each check reads
 * timestamps and hide-forever keys from CorePreferences and CoreRun, and a positive result stops
 * the rest of the chain through the shared Show_Layer_Return flag. Static helpers open named
 * overlays directly, launch the Facebook page, and pick the app store name and URL by platform.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using static PrivaLix.CoreAds;
using PrivaLix.config;
using PrivaLix.debug;
using PrivaLix.interfaces;
using PrivaLix.layer;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PrivaLix.manager
{
    public class CoreLayer_Manager
    {
        /// <summary>
        /// Shared stop flag for the Init_Real chain: once any check sets it true, every later check
        /// is skipped; nothing in this class sets it back to false.
        /// </summary>
        bool Show_Layer_Return = false;

        /*
         * Start
         */
        public bool Layer_Rating_Show = false; //Rating layer before start
        /// <summary>
        /// Each layer's First_Days value is measured from the stored First_Start_DateTime and
        /// applies until that layer's own Last_DateTime key exists; after that, Reshow_After_Days
        /// is measured from that key instead. With the defaults, rating is offered after 3 days and
        /// then every 30.
        /// </summary>
        public int Layer_Rating_Show_First_Days = 3; //delay before show Layer_Rating
        public int Layer_Rating_Reshow_After_Days = 30; //delay before show Layer_Rating again

        public bool Layer_User_Reg_Show = false; //register layer for users without register
        public int Layer_User_Reg_Show_First_Days = 5; //delay before show Layer_User_Reg 
        public int Layer_User_Reg_Reshow_After_Days = 60; //delay before show Layer_User_Reg  again

        public bool Layer_Facebook_Show = false; //Facebook layer when start
        public int Layer_Facebook_Show_First_Days = 10; //delay before show Layer_Facebook 
        public int Layer_Facebook_Reshow_After_Days = 60; //delay before show Layer_Facebook  again

        public bool Layer_App_Recommendations_Show = false; //app recommendations layer when start
        public int Layer_App_Recommendations_Show_First_Days = 30; //delay before show Layer_App_Recommendations 
        public int Layer_App_Recommendations_Reshow_After_Days = 90; //delay before show Layer_App_Recommendations  again

        public bool Layer_No_Ads_Show = false; //no ads layer when start
        public int Layer_No_Ads_Show_First_Days = 60; //delay before show Layer_No_Ads 
        public int Layer_No_Ads_Reshow_After_Days = 120; //delay before show Layer_No_Ads again

        /// <summary>
        /// All _Show flags default to false, so no layer is checked unless a caller sets its flag
        /// before Init runs.
        /// </summary>
        public bool Layer_Interstitial_Show = false; //Interstitial layer when start

        /*
         * Ads
         */
        public int Layer_Interstitial_Show_First_Hours = 2; //delay before show Interstitial first
        /// <summary>
        /// Interstitial timing is in hours, not days: with the defaults the first ad needs 2 hours
        /// since first start, and later ones need 4 hours since Interstitial_Last_DateTime.
        /// </summary>
        public int Layer_Interstitial_Reshow_After_Hours = 4; //delay between Interstitial

        /*
         * END
         */
        public void Init()
        {
            // Fire-and-forget: Init returns at once and the checks run on a thread-pool thread,
            // which is why every UI action below is marshalled through
            // MainThread.BeginInvokeOnMainThread.
            Task.Run(async () => await Init_Real());
        }

        async Task Init_Real()
        {
            //create Ads_Allowed_Show value if not exist
            if (!CorePreferences.ContainsKey("Ads_Allowed_Show"))
            {
                // Ads are allowed by default; the interstitial check runs only while this stored
                // value is true.
                CoreRun.Save<bool>("Ads_Allowed_Show", true);
            }

            //check Interstitial layer
            if (Layer_Interstitial_Show && CoreRun.Get<bool>("Ads_Allowed_Show", null) && !Show_Layer_Return)
            {
                // The interstitial runs before the two-hour stopper below, so that gap does not
                // hold it back; if it shows, every other layer is skipped for this run.
                CoreLog.debug($"CoreLayer_Manager Check_Layer_Interstitial start");
                Show_Layer_Return = Check_Layer_Interstitial();
                CoreLog.debug($"CoreLayer_Manager Check_Layer_Interstitial end");
            }

            //create Last_Layer_DateTime value if not exist
            if (!CorePreferences.ContainsKey("Last_Layer_DateTime"))
            {
                // Seeding five hours in the past keeps the stopper below from blocking on a fresh
                // install, since five is not under two.
                CoreRun.Save<DateTime>("Last_Layer_DateTime", CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC).AddHours(-5));
            }

            //stopper between layer
            if (CoreClock.getHoursDiffs(CoreRun.Get<DateTime>("Last_Layer_DateTime", null), CoreClock.Clock_Format_UTC) < 2)
            {
                // If the last overlay was less than two hours ago, the flag is set and every layer
                // check below is skipped.
                Show_Layer_Return = true;
            }

            //check No_Ads layer
            if (Layer_No_Ads_Show && !Show_Layer_Return)
            {
                // The remaining checks run in priority order (No_Ads, rating, registration,
                // Facebook, app recommendations), and the first one that returns true ends the
                // chain, so at most one of them opens per run.
                CoreLog.debug($"CoreLayer_Manager Check_Layer_No_Ads start");
                Show_Layer_Return = Check_Layer_No_Ads();
                CoreLog.debug($"CoreLayer_Manager Check_Layer_No_Ads end");
            }

            //check rating layer
            if (Layer_Rating_Show && !Show_Layer_Return)
            {
                CoreLog.debug($"CoreLayer_Manager Check_Layer_Rating start");
                Show_Layer_Return = Check_Layer_Rating();
                CoreLog.debug($"CoreLayer_Manager Check_Layer_Rating end");
            }

            //check user reg layer
            if (Layer_User_Reg_Show && !Show_Layer_Return)
            {
                CoreLog.debug($"CoreLayer_Manager Check_Layer_User_Reg start");
                Show_Layer_Return = Check_Layer_User_Reg();
                CoreLog.debug($"CoreLayer_Manager Check_Layer_User_Reg end");
            }

            //check facebook layer
            if (Layer_Facebook_Show && !Show_Layer_Return)
            {
                CoreLog.debug($"CoreLayer_Manager Check_Layer_Facebook start");
                Show_Layer_Return = Check_Layer_Facebook();
                CoreLog.debug($"CoreLayer_Manager Check_Layer_Facebook end");
            }

            //check app recommendations layer
            if (Layer_App_Recommendations_Show && !Show_Layer_Return)
            {
                CoreLog.debug($"CoreLayer_Manager Check_Layer_App_Recommendations start");
                Show_Layer_Return = Check_Layer_App_Recommendations();
                CoreLog.debug($"CoreLayer_Manager Check_Layer_App_Recommendations end");
            }
        }

        /// <summary>
        /// Returns false at once if App_Rating_Layer_Hide_Forever exists. Otherwise, if
        /// App_Rating_Layer_Last_DateTime exists, it tests that time against
        /// Layer_Rating_Reshow_After_Days, and if not, it tests First_Start_DateTime against
        /// Layer_Rating_Show_First_Days. This method writes neither key itself.
        /// </summary>
        public bool Check_Layer_Rating()
        {
            bool res = false;
            CoreLog.debug($"CoreLayer_Manager Check_Layer_Rating 1");

            //user hide this layer or not
            if (!CorePreferences.ContainsKey("App_Rating_Layer_Hide_Forever"))
            {
                //if we once show this layer or not
                if (CorePreferences.ContainsKey("App_Rating_Layer_Last_DateTime"))
                {
                    //show again layer
                    if (CoreClock.checkDaysDiffs(CoreRun.Get<DateTime>("App_Rating_Layer_Last_DateTime", null), CoreClock.Clock_Format_UTC, Layer_Rating_Reshow_After_Days))
                    {
                        res = true;
                    }
                }
                else
                {
                    //first layer
                    if (CoreClock.checkDaysDiffs(CoreRun.Get<DateTime>("First_Start_DateTime", null), CoreClock.Clock_Format_UTC, Layer_Rating_Show_First_Days))
                    {
                        res = true;
                    }
                }
            }

            //if we go to new layer kill it
            if (res)
            {
                // Show_Layer only queues the page on the main thread, so true here means the page
                // was requested and the stats event sent, not that it is already visible.
                Show_Layer("App_Rating");
                CoreRun.Call_Stats("New_Layer_App_Rating");
            }

            return res;
        }

        /// <summary>
        /// Same timing rules as the rating check, but the whole check is skipped and false returned
        /// unless the stored User_ID is 0.
        /// </summary>
        public bool Check_Layer_User_Reg()
        {
            bool res = false;

            //only run for users without reg
            if (CoreRun.Get<int>("User_ID", null) == 0)
            {
                //user hide this layer or not
                if (!CorePreferences.ContainsKey("User_Reg_Layer_Hide_Forever"))
                {
                    //if we once show this layer or not
                    if (CorePreferences.ContainsKey("User_Reg_Layer_Last_DateTime"))
                    {
                        //show again layer
                        if (CoreClock.checkDaysDiffs(CoreRun.Get<DateTime>("User_Reg_Layer_Last_DateTime", null), CoreClock.Clock_Format_UTC, Layer_User_Reg_Reshow_After_Days))
                        {
                            res = true;
                        }
                    }
                    else
                    {
                        //first layer
                        if (CoreClock.checkDaysDiffs(CoreRun.Get<DateTime>("First_Start_DateTime", null), CoreClock.Clock_Format_UTC, Layer_User_Reg_Show_First_Days))
                        {
                            res = true;
                        }
                    }
                }

                //if we go to new layer kill it
                if (res)
                {
                    Show_Layer("User_Reg");
                    CoreRun.Call_Stats("New_Layer_User_Reg");
                }
            }

            return res;
        }

        /// <summary>
        /// Same pattern as the rating check, using the Facebook_Layer_* keys and the 10-day first
        /// and 60-day repeat defaults.
        /// </summary>
        public bool Check_Layer_Facebook()
        {
            bool res = false;

            //user hide this layer or not
            if (!CorePreferences.ContainsKey("Facebook_Layer_Hide_Forever"))
            {
                //if we once show this layer or not
                if (CorePreferences.ContainsKey("Facebook_Layer_Last_DateTime"))
                {
                    //show again layer
                    if (CoreClock.checkDaysDiffs(CoreRun.Get<DateTime>("Facebook_Layer_Last_DateTime", null), CoreClock.Clock_Format_UTC, Layer_Facebook_Reshow_After_Days))
                    {
                        res = true;
                    }
                }
                else
                {
                    //first layer
                    if (CoreClock.checkDaysDiffs(CoreRun.Get<DateTime>("First_Start_DateTime", null), CoreClock.Clock_Format_UTC, Layer_Facebook_Show_First_Days))
                    {
                        res = true;
                    }
                }
            }

            //if we go to new layer kill it
            if (res)
            {
                Show_Layer("Facebook");
                CoreRun.Call_Stats("New_Layer_Facebook");
            }

            return res;
        }

        /// <summary>
        /// Same pattern as the rating check, using the App_Recommendations_Layer_* keys and the
        /// 30-day first and 90-day repeat defaults.
        /// </summary>
        public bool Check_Layer_App_Recommendations()
        {
            bool res = false;

            //user hide this layer or not
            if (!CorePreferences.ContainsKey("App_Recommendations_Layer_Hide_Forever"))
            {
                //if we once show this layer or not
                if (CorePreferences.ContainsKey("App_Recommendations_Layer_Last_DateTime"))
                {
                    //show again layer
                    if (CoreClock.checkDaysDiffs(CoreRun.Get<DateTime>("App_Recommendations_Layer_Last_DateTime", null), CoreClock.Clock_Format_UTC, Layer_App_Recommendations_Reshow_After_Days))
                    {
                        res = true;
                    }
                }
                else
                {
                    //first layer
                    if (CoreClock.checkDaysDiffs(CoreRun.Get<DateTime>("First_Start_DateTime", null), CoreClock.Clock_Format_UTC, Layer_App_Recommendations_Show_First_Days))
                    {
                        res = true;
                    }
                }
            }

            //if we go to new layer kill it
            if (res)
            {
                Show_Layer("App_Recommendations");
                CoreRun.Call_Stats("New_Layer_App_Recommendations");
            }

            return res;
        }

        /// <summary>
        /// Same pattern as the rating check, using the No_Ads_Layer_* keys and the 60-day first and
        /// 120-day repeat defaults; it runs first among the day-based checks.
        /// </summary>
        public bool Check_Layer_No_Ads()
        {
            bool res = false;

            //user hide this layer or not
            if (!CorePreferences.ContainsKey("No_Ads_Layer_Hide_Forever"))
            {
                //if we once show this layer or not
                if (CorePreferences.ContainsKey("No_Ads_Layer_Last_DateTime"))
                {
                    //show again layer
                    if (CoreClock.checkDaysDiffs(CoreRun.Get<DateTime>("No_Ads_Layer_Last_DateTime", null), CoreClock.Clock_Format_UTC, Layer_No_Ads_Reshow_After_Days))
                    {
                        res = true;
                    }
                }
                else
                {
                    //first layer
                    if (CoreClock.checkDaysDiffs(CoreRun.Get<DateTime>("First_Start_DateTime", null), CoreClock.Clock_Format_UTC, Layer_No_Ads_Show_First_Days))
                    {
                        res = true;
                    }
                }
            }

            //if we go to new layer kill it
            if (res)
            {
                Show_Layer("No_Ads");
                CoreRun.Call_Stats("New_Layer_No_Ads");
            }

            return res;
        }

        /// <summary>
        /// Without First_Start_DateTime this always returns false. Example: first start 3 hours ago
        /// and no Interstitial_Last_DateTime gives 3 &gt;= 2, so the ad is shown; the next one then
        /// needs 4 hours since that moment.
        /// </summary>
        public bool Check_Layer_Interstitial()
        {
            bool res = false;

            //check interstitial layer when start page is open
            if (CorePreferences.ContainsKey("First_Start_DateTime"))
            {
                if (CorePreferences.ContainsKey("Interstitial_Last_DateTime"))
                {
                    CoreLog.debug($"CoreLayer_Manager Interstitial_Last_DateTime hour ago {CoreClock.getHoursDiffs(CoreRun.Get<DateTime>("Interstitial_Last_DateTime", null), CoreClock.Clock_Format_UTC)} {CoreRun.Get<DateTime>("Interstitial_Last_DateTime", null)}");
                    if (CoreClock.getHoursDiffs(CoreRun.Get<DateTime>("Interstitial_Last_DateTime", null), CoreClock.Clock_Format_UTC) >= Layer_Interstitial_Reshow_After_Hours)
                    {
                        res = true;
                    }
                }
                else
                {
                    CoreLog.debug($"CoreLayer_Manager First_Start_DateTime hour ago {CoreClock.getHoursDiffs(CoreRun.Get<DateTime>("First_Start_DateTime", null), CoreClock.Clock_Format_UTC)} {CoreRun.Get<DateTime>("First_Start_DateTime", null)}");
                    if (CoreClock.getHoursDiffs(CoreRun.Get<DateTime>("First_Start_DateTime", null), CoreClock.Clock_Format_UTC) >= Layer_Interstitial_Show_First_Hours)
                    {
                        res = true;
                    }
                }
            }

            if (res)
            {
                CoreLog.debug($"CoreLayer_Manager Check_Layer_Interstitial show");
                // The timestamp is written before CoreAds_Check, so the reshow clock starts even
                // if the ad SDK is not ready yet and the ad is shown later.
                CoreRun.Save<DateTime>("Interstitial_Last_DateTime", CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC));
                CoreAds_Check();
            }

            return res;
        }

        /// <summary>
        /// Opens all six overlays at once, ignoring the _Show flags, the hide-forever keys and
        /// every time threshold.
        /// </summary>
        public static void Show_All_Layer_Now()
        {
            Show_Layer("App_Rating");
            Show_Layer("User_Reg");
            Show_Layer("Facebook");
            Show_Layer("App_Recommendations");
            Show_Layer("Need_To_User_Reg");
            Show_Layer("No_Ads");
        }

        /// <summary>
        /// Displays an interstitial right away, with none of the timing or Ads_Allowed_Show checks
        /// that Check_Layer_Interstitial applies.
        /// </summary>
        public static void Show_Interstitial_Layer_Now()
        {
            Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
            {
                DependencyService.Get<IAdmobInterstitialAds>().Display();
            });
        }

        public static void Show_Need_To_User_Reg()
        {
            Show_Layer("Need_To_User_Reg");
        }

        /// <summary>
        /// Maps a layer name to a new page instance; an unknown name leaves page null and nothing
        /// is opened.
        /// </summary>
        static void Show_Layer(string Layer_Name)
        {
            CoreLog.debug($"CoreLayer_Manager Show_Layer {Layer_Name}");

            helper.LayerPage page = null;

            switch (Layer_Name)
            {
                case "App_Rating":
                    page = new layer.layerApp_Rating();
                    break;

                case "User_Reg":
                    page = new layer.layerUser_Reg();
                    break;

                case "Facebook":
                    page = new layer.layerFacebook();
                    break;

                case "App_Recommendations":
                    page = new layer.layerApp_Recommendations();
                    break;

                case "Need_To_User_Reg":
                    page = new layer.layerNeed_To_User_Reg();
                    break;

                case "No_Ads":
                    page = new layer.layerNo_Ads();
                    break;
            }

            //show layer
            if (page != null)
            {
                CoreLog.debug($"CoreLayer_Manager Show_Layer show page with type {page?.GetType()}");
                // Opening is queued on the UI thread, so the "showed" log below can be written
                // before the page actually opens.
                Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                {
                    CoreViewmodel.CoreLayerNavigation_Instance.Open(page);
                });
                CoreLog.debug($"CoreLayer_Manager Show_Layer showed");
            }
        }

        /// <summary>
        /// Tries the Facebook app URI first and falls back to the configured web page URL; it opens
        /// only the first target the Launcher reports it can open.
        /// </summary>
        public static async Task<bool> Launch_Facebook()
        {
            CoreLog.debug($"open page facebook start fb://page/{CoreConfig.Facebook_ID}");
            if (await Launcher.CanOpenAsync($"fb://page/{CoreConfig.Facebook_ID}"))
            {
                CoreLog.debug($"open page facebook page work fb://page/{CoreConfig.Facebook_ID}");
                await Launcher.OpenAsync($"fb://page/{CoreConfig.Facebook_ID}");
                return true;
            }

            if (await Launcher.CanOpenAsync($"{CoreConfig.Facebook_Page_Url}"))
            {
                CoreLog.debug($"open page facebook page url work {CoreConfig.Facebook_Page_Url}");
                await Launcher.OpenAsync($"{CoreConfig.Facebook_Page_Url}");
                return true;
            }

            // Returns false when neither target can be opened.
            return false;
        }

        /// <summary>
        /// Returns the iOS store name on iOS and the Play Store name on every other platform.
        /// </summary>
        public static string get_app_store_name()
        {
            string res = $"{CoreConfig.Play_Store_Name}";

            if (Xamarin.Essentials.DeviceInfo.Platform == Xamarin.Essentials.DevicePlatform.iOS)
            {
                res = $"{CoreConfig.APP_Store_Name}";
            }

            return res;
        }

        /// <summary>
        /// Same platform choice as get_app_store_name, but returns the store URL built by
        /// CoreMaster.
        /// </summary>
        public static string get_app_store_url()
        {
            string res = CoreMaster.Play_Store_Url();

            if (Xamarin.Essentials.DeviceInfo.Platform == Xamarin.Essentials.DevicePlatform.iOS)
            {
                res = CoreMaster.APP_Store_Url();
            }

            return res;
        }

        /// <summary>
        /// If the ad SDK has finished initializing, it shows the interstitial on the UI thread;
        /// otherwise it subscribes to CoreAds_Property changes and waits for
        /// CoreAds_PropertyChanged to call back in.
        /// </summary>
        void CoreAds_Check()
        {
            CoreLog.debug($"CoreLayer_Manager CoreAds_Check");

            if (CoreAds_Property.Initialize_Finish)
            {
                // Removing the handler first means that after a deferred display, later property
                // changes no longer trigger another ad; removing a handler that was never added
                // does nothing.
                CoreAds_Property.PropertyChanged -= CoreAds_PropertyChanged;
                CoreLog.debug($"CoreLayer_Manager CoreAds_Check Initialize_Finish is true");

                Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                {
                    DependencyService.Get<IAdmobInterstitialAds>().Display();
                });
            }
            else
            {
                //check when ads is ready
                CoreAds_Property.PropertyChanged += CoreAds_PropertyChanged;
                CoreLog.debug($"CoreLayer_Manager CoreAds_Check Initialize_Finish is false");
            }
        }

        /// <summary>
        /// Reacts only to the Initialize_Finish property by re-running CoreAds_Check; exceptions
        /// are reported instead of being thrown back to whoever raised the event.
        /// </summary>
        void CoreAds_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                CoreLog.debug($"CoreLayer_Manager PropertyChanged {e.PropertyName}");

                if (e.PropertyName == "Initialize_Finish")
                {
                    CoreAds_Check();
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }
        }

    }
}
