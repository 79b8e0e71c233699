/*
 * Builds the about-us settings page: once the XAML is loaded it either shows the configured app
 * icon or hides the image, and fills the version label with the translated "Version" word plus the
 * platform's version string. Any failure during setup is reported and the page still opens. A tap
 * on the version label calls the debug-info routine.
 */
using PrivaLix.config;
using PrivaLix.debug;
using PrivaLix.helper;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaLix.page
{
    /// <summary>
    /// About-us entry of the settings (id "settingAboutus"): app name and version. The version
    /// label is the hidden way into the debug area (CoreMaster.Show_Debug_Info).
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageSettingsAboutUs : ContentPage
    {
        public pageSettingsAboutUs()
        {
            CorePerformance.Track(nameof(pageSettingsAboutUs), true);
            try
            {
                InitializeComponent();

                // An empty App_Icon hides the image instead of giving it an empty source, so no
                // blank icon space is left.
                if (CoreConfig.App_Icon != "")
                {
                    App_Icon_Image.Source = CoreConfig.App_Icon;
                }
                else
                {
                    App_Icon_Image.IsVisible = false;
                }

                App_Version_Label.Text = Translator.Instance["Version"] + " " + AppInfo.VersionString;
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }
            CorePerformance.Track(nameof(pageSettingsAboutUs), false);
        }

        private void App_Version_Tapped(object sender, EventArgs e)
        {
            CoreMaster.Show_Debug_Info();
        }
    }
}
