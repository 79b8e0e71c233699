/*
 * Shows a debug view of locally stored values: start-up settings from Engine.AppSettings.Helper,
 * ad counters from Ad_Manager.Ad_Helper, and a searchable list of cached key/value entries. Every
 * refresh goes through ReloadData, which fills one of the three sections chosen by a
 * Constants.Reload value and leaves the other two as they are. OnAppearing and the buttons only
 * decide which section to refresh. Failures during construction or while reloading go to
 * CoreExceptionHandler instead of reaching the page.
 */
using PrivaLix.Resources.B7;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaLix.debug
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageDebug_Cache : ContentPage
    {
        public pageDebug_Cache()
        {
            InitializeComponent();

            try
            {
                // The shared debug model: the password section and the content are bound to its
                // visibility flags, so a page unlocked on pageDebug opens unlocked here too.
                BindingContext = PrivaLix.pagemodel.Pagemodel_CoreHolder.Pagemodel_Debug_Run;
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Runs on every appearance, so the assembly text is rebuilt from a new InfoForDebug
            // each time the page is shown.
            Assamblies.Text = new InfoForDebug().Assamblies;

            // Only the cached entries load on appearing; the start-up settings and ad counters
            // stay blank until their own reload buttons are pressed.
            ReloadData(Constants.Reload.Reload_Parameters);
        }

        /// <summary>
        /// Declared async void so the click handlers can call it without awaiting. They return
        /// before the Parameters fetch completes, so exceptions have to be caught here because no
        /// caller awaits the call.
        /// </summary>
        async void ReloadData(Constants.Reload type)
        {
            try
            {
                switch (type)
                {
                    case Constants.Reload.Reload_Main:
                        {
                            MDID.Text = Engine.AppSettings.Helper.Cache_MDID;
                            First_Start.Text = Engine.AppSettings.Helper.Cache_First_Start;
                            Lang.Text = Engine.AppSettings.Helper.Cache_Lang;
                            Topic.Text = Engine.AppSettings.Helper.Cache_Topic;
                        }
                        break;
                    case Constants.Reload.Reload_Ads:
                        {
                            // Returns ten strings in pairs, each value followed by its _ago
                            // companion, and each is copied to the label of the same name.
                            Ad_Manager.Ad_Helper.Get_All_Buffer_For_Debug(out string app_rating, out string app_rating_ago, out string user_reg, out string user_reg_ago,
                                out string facebook, out string facebook_ago, out string app_recommendations, out string app_recommendations_ago, out string interstitial, out string interstitial_ago);
                            App_Rating.Text = app_rating;
                            App_Rating_Ago.Text = app_rating_ago;
                            User_Reg.Text = user_reg;
                            User_Reg_Ago.Text = user_reg_ago;
                            Facebook.Text = facebook;
                            Facebook_Ago.Text = facebook_ago;
                            App_Recommendations.Text = app_recommendations;
                            App_Recommendations_Ago.Text = app_recommendations_ago;
                            Interstitial.Text = interstitial;
                            Interstitial_Ago.Text = interstitial_ago;
                        }
                        break;
                    case Constants.Reload.Reload_Parameters:
                        {
                            // Fetched fresh on every call and filtered by the two search fields; an
                            // empty result leaves cache_list with no rows.
                            List<Engine.Models.Small_Buffer_Cache> list_cache = await Engine.Engine_Cache.Get_All_Small_Buffer_Cache();
                            // Null entry text counts as empty, and IndexOf with an empty string
                            // returns 0, so a blank search field matches every entry.
                            string key_search = Key_For_Search.Text ?? "";
                            string value_search = Value_For_Search.Text ?? "";
                            // Both filters must match, ignoring case. For example, with key search
                            // "lang" and an empty value search, a key "Cache_Lang" passes because
                            // IndexOf finds it at 6. A null Cache_Value is treated as empty, so it
                            // fails only when a value search is typed.
                            list_cache = list_cache
                                .Where(c => c.Cache_Key.IndexOf(key_search, StringComparison.OrdinalIgnoreCase) >= 0
                                         && (c.Cache_Value ?? "").IndexOf(value_search, StringComparison.OrdinalIgnoreCase) >= 0)
                                .ToList();
                            // Replaces all rows of cache_list with the filtered list rather than
                            // adding to them.
                            BindableLayout.SetItemsSource(cache_list, list_cache);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }
        }

        // Reload_Ad
        void Button_Clicked(object sender, EventArgs e)
        {
            ReloadData(Constants.Reload.Reload_Ads);
        }

        // Reload_Par
        void Button_Clicked_2(object sender, EventArgs e)
        {
            ReloadData(Constants.Reload.Reload_Parameters);
        }

        // Clear_All_Cache
        void Button_Clicked_3(object sender, EventArgs e)
        {
            // Removes every stored setting (with the index CorePreferences lists them by).
            Xamarin.Essentials.Preferences.Clear();
            // Refreshes the entry list right after the clear, so the page reflects the store at
            // that moment.
            ReloadData(Constants.Reload.Reload_Parameters);
        }

        // Reload_Last_MDID
        void Button_Clicked_4(object sender, EventArgs e)
        {
            ReloadData(Constants.Reload.Reload_Main);
        }

        void Search_Button_Clicked(object sender, EventArgs e)
        {
            // Search reruns the full fetch with the current field texts, because filtering only
            // happens inside the Parameters case.
            ReloadData(Constants.Reload.Reload_Parameters);
        }
    }
}
