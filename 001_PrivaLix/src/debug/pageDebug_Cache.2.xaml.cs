using PrivaLix.Resources.B7;
using System;
using System.Collections.Generic;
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
        }

        async protected override void OnAppearing()
        {
            base.OnAppearing();

            // Task.Delay(2500).Wait() blocks the calling thread for the full 2.5 s before anything
            // below runs, so the page appears before the assembly label and cache list are filled.
            Task.Delay(2500).Wait();
            // The lambda sets a Label's Text from a task started with StartNew; the await only
            // resumes after that write completes.
            await Task.Factory.StartNew(() => { Assamblies.Text = new InfoForDebug().Assamblies; });

            // Only the cached entries load on appearing; the start-up settings and ad counters
            // stay blank until their own reload paths run.
            ReloadData(Constants.Reload.Reload_Parameters);
        }

        async void ReloadData(Constants.Reload type)
        {
            var list_cache = new List<Engine.Models.Small_Buffer_Cache>();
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
                        // Every out value is copied straight into the Entry of the same name, so
                        // the parameter order must match the field order.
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
                        // Fetched fresh on every call; the list made above is replaced, so an
                        // empty result leaves cache_list with no rows.
                        list_cache = await Engine.Engine_Cache.Get_All_Small_Buffer_Cache();
                        BindableLayout.SetItemsSource(cache_list, list_cache);
                    }
                    break;
            }
        }
    }
}
