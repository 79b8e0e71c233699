using PrivaLix.debug;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaLix.page
{
    /// <summary>
    /// Account entry of the settings (id "settingAccount"). Bound to the shared menu model, which
    /// already knows whether a user is logged in and how to open the login and self-edit pages.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageSettingsAccount : ContentPage
    {
        public pageSettingsAccount()
        {
            CorePerformance.Track(nameof(pageSettingsAccount), true);
            try
            {
                InitializeComponent();
                BindingContext = CoreViewmodel.CoreMenu_Instance;
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }
            CorePerformance.Track(nameof(pageSettingsAccount), false);
        }

        private void User_Register_Clicked(object sender, EventArgs e)
        {
            CoreMenu.Navigate_To("menu_user_add");
        }
    }
}
