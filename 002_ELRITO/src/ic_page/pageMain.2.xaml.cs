using System;
using Xamarin.Forms;
using ELRITO.ic_pagemodel;
using PrivaLix.ad;
using PrivaLix.debug;

namespace ELRITO.ic_page
{
    public partial class pageMain : ContentPage
    {
        public pageMain()
        {
            InitializeComponent();

            if (Device.RuntimePlatform != Device.Android || Device.RuntimePlatform != Device.iOS)
            {
                // Dropping the first row shifts the remaining rows up, so the banner is placed
                // again explicitly.
                Main_Grid.RowDefinitions.RemoveAt(0);
                Grid.SetRow(AdBannerLayout, 1);
            }

            // Add Main Pagemodel Propertychanged Handler
            Pagemodel_Holder.Pagemodel_Main_Instance.PropertyChanged += Pagemodel_Instance_PropertyChanged;

            // Add Edit Setting Propertychanged handler
            Pagemodel_Holder.Pagemodel_EditSettings_Instance.PropertyChanged += Edit_Settings_PropertyChanged;
        }

        /// <summary>
        /// Event handlers must be async void; any exception escaping one would go unobserved by the
        /// caller, so each body reports failures itself.
        /// </summary>
        private async void Pagemodel_Instance_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                CoreLog.debug("pageMain Pagemodel_Instance_PropertyChanged " + e.PropertyName);

                // Names are compared as plain strings, so renaming the view model property without
                // updating this case silently stops the refresh.
                switch (e.PropertyName)
                {
                    case "Weight_Charts":
                        Refresh_Stats();
                        break;
                    default:
                        break;
                }


            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }
            
        }

        private async void Edit_Settings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                CoreLog.debug("pageMain Edit_Settings_PropertyChanged " + e.PropertyName);

                switch (e.PropertyName)
                {
                    // Stats are refreshed first, then the main view model is told the target
                    // weight setting changed.
                    case "Person_Show_Target_Weight":
                        Refresh_Stats();
                        Pagemodel_Holder.Pagemodel_Main_Instance.Target_Weight_Changed();
                        break;
                    // Selecting another person only refreshes the statistics; the main view model
                    // is not notified here.
                    case "Person_ID_Selected":
                        Refresh_Stats();
                        break;
                    default:
                        break;
                }


            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }

        }

    }
}
