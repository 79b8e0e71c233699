/*
 * Sets up the add-user form page by loading its layout, showing the app icon only when one is
 * configured, and binding to the add-user page model held on Pagemodel_CoreHolder. The keyboard's
 * completion key moves focus from login to new password to mail, and then runs the model's add
 * command.
 */
using System;
using PrivaLix.debug;
using PrivaLix.pagemodel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaLix.page
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageUser_Add : ContentPage
    {
        public pageUser_Add()
        {
            // Paired with the closing Track call; that call sits outside the try, so timing ends
            // even when setup fails.
            CorePerformance.Track("UserB7 pageUser_Add", true);

            try
            {
                
                InitializeComponent();
                
                // An empty icon setting hides the image.
                if (config.CoreConfig.App_Icon != "")
                {
                    App_Icon_Image.Source = config.CoreConfig.App_Icon;
                }
                else
                {
                    App_Icon_Image.IsVisible = false;
                }
                
                
                this.BindingContext = Pagemodel_CoreHolder.Pagemodel_User_Add_Run;
            }
            catch (Exception e)
            {
                CoreExceptionHandler.SentryCoreB7Exception(e);
            }
            CorePerformance.Track("UserB7 pageUser_Add", false);
        }

        private void User_Add_Completed(object sender, EventArgs e)
        {
            try
            {
                // Entries are matched by reference to pick the next step.
                if (sender == User_Login_Entry)
                {
                    User_Password_New_Entry.Focus();
                }
                else if (sender == User_Password_New_Entry)
                {
                    User_Mail_Entry.Focus();
                }
                else if (sender == User_Mail_Entry)
                {
                    // The model that the page is bound to receives the command, which runs with no
                    // parameter.
                    Pagemodel_CoreHolder.Pagemodel_User_Add_Run.User_Add_Command.Execute(null);
                }
            }
            
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }
        }

    }
}
