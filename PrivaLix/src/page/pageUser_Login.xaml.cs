/*
 * Builds the login screen and wires the Enter key through its two text fields. The constructor
 * loads the XAML, then shows or hides the app icon depending on the configured icon path. It binds
 * the page to the shared login page model held in Pagemodel_CoreHolder. Completing an entry either
 * moves focus onward or runs that model's login command. Exceptions in both methods are caught and
 * passed to CoreExceptionHandler.
 */
using PrivaLix.config;
using PrivaLix.debug;
using PrivaLix.helper;
using PrivaLix.pagemodel;
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaLix.page
{
    /// <summary>
    /// This page is to login to the Core-MIREREL.
    /// </summary>
#pragma warning disable 4014
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageUser_Login : ContentPage
    {
        #region Constuctor    
        /// <summary>
        /// This page is to login to the Core-MIREREL.
        /// </summary>
        public pageUser_Login()
        {
            // The closing Track call below still runs when setup throws, because the catch
            // swallows the exception.
            PrivaLix.debug.CorePerformance.Track("UserB7 pageUser_Login", true);

            try
            {
                InitializeComponent();
                // An empty icon path hides the image rather than assigning an empty source.
                if (PrivaLix.config.CoreConfig.App_Icon != "")
                {
                    App_Icon_Image.Source = PrivaLix.config.CoreConfig.App_Icon;
                }
                else
                {
                    App_Icon_Image.IsVisible = false;
                }
                this.BindingContext = PrivaLix.pagemodel.Pagemodel_CoreHolder.Pagemodel_User_Login_Run;
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }

            CorePerformance.Track("UserB7 pageUser_Login", false);
        }
        #endregion

        #region Functions
        private void User_Login_Completed(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Senders are matched by reference. Enter in the login field moves to the password
                // field, Enter in the password field submits, and any other sender does nothing.
                if (sender == User_Login_Entry)
                {
                    User_Password_Entry.Focus();
                }
                else if (sender == User_Password_Entry)
                {
                    Pagemodel_CoreHolder.Pagemodel_User_Login_Run.User_Login_Command.Execute(null);
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }
        }
        #endregion
        #pragma warning restore 4014
    }
}
