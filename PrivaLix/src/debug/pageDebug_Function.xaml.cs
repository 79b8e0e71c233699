using System;
using PrivaLix.manager;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaLix.debug
{
    /// <summary>
    /// Debug buttons for core functions that have no other trigger in the app.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageDebug_Function : ContentPage
    {
        public pageDebug_Function()
        {
            InitializeComponent();
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            CoreLog.debug("pageDebug_Function click on " + ((Button)sender).Text);
            try
            {
                if (sender == Show_All_Layer)
                {
                    // Every prompt layer at once, without the date checks.
                    CoreLayer_Manager.Show_All_Layer_Now();
                }
                else if (sender == Resync_All_Notification)
                {
                    CoreNotification_Manager.Resync_All_Notification();
                }
                else if (sender == Fake_Login)
                {
                    // Logs in the test account; a successful login wipes the local database.
                    CoreMenu.Navigate_To("menu_debug_fake_login");
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }
        }
    }
}
