using PrivaLix.debug;
using PrivaLix.viewmodel;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaLix.page
{
    /// <summary>
    /// Lists other apps (menu "menu_app_recommendations"); a tap opens the app's store page for
    /// this platform.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageApp_Recommendations : ContentPage
    {
        /// <summary>
        /// The apps to show. Nothing in the core fills it; a project sets it before the page is
        /// opened. Each entry needs an absolute Icon URI (see viewmodelApp_Recommendation_List).
        /// </summary>
        public static List<viewmodelApp_Recommendation_List> App_Recommendation_List { get; set; } = new List<viewmodelApp_Recommendation_List>();

        public pageApp_Recommendations()
        {
            CorePerformance.Track(nameof(pageApp_Recommendations), true);
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }
            CorePerformance.Track(nameof(pageApp_Recommendations), false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Read on every appearance, as the page itself is cached by CoreMenu.
            App_Recommendation_View.ItemsSource = new List<viewmodelApp_Recommendation_List>(App_Recommendation_List);
        }

        private async void App_Recommendation_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (((BindableObject)sender).BindingContext is viewmodelApp_Recommendation_List App)
                {
                    string Url = DeviceInfo.Platform == DevicePlatform.iOS ? App.APP_Store_Url : App.Play_Store_Url;
                    if (!string.IsNullOrWhiteSpace(Url))
                    {
                        await Launcher.OpenAsync(Url);
                    }
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }
        }
    }
}
