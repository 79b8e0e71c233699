/*
 * Runs one recovery form for several areas. The area string passed to the constructor picks the
 * title and, for "user_login", hides the login field. The button handler disables the button and
 * shows the spinner. It sends the area together with the entered login and mail to the user
 * service on a worker thread, and on success removes the menu entry that matches the area. The
 * button and spinner are reset afterwards, even when the request throws.
 */
using PrivaLix.debug;
using PrivaLix.helper;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaLix.page
{
    /// <summary>
    /// One recovery form for the three areas of CoreUserMaster.User_Forget: "user_login" (login
    /// name forgotten), "password", and "activate" (confirmation link lost).
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageUserForgotten : ContentPage
    {
        private readonly string Forgot_Area;

        public pageUserForgotten(string Forgot_Area)
        {
            CorePerformance.Track("UserB7 pageUserForgotten " + Forgot_Area, true);
            this.Forgot_Area = Forgot_Area;
            try
            {
                InitializeComponent();

                string Title_Key;
                // Any area other than "user_login" or "password" gets the lost-confirmation-link
                // title, so "activate" and any unknown string end up here.
                if (Forgot_Area == "user_login")
                {
                    Title_Key = "User_Forgot_Login";
                    User_Login_Stack.IsVisible = false;
                }
                else if (Forgot_Area == "password")
                {
                    Title_Key = "User_Forgot_Password";
                }
                else
                {
                    Title_Key = "User_Confirmation_Link_Lost";
                }
                Title = Translator.Instance[Title_Key];
                Forgotten_Title.Text = Title;
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }
            CorePerformance.Track("UserB7 pageUserForgotten " + Forgot_Area, false);
        }

        private async void User_Forget_Clicked(object sender, EventArgs e)
        {
            try
            {
                User_Forget_Button.IsEnabled = false;
                User_Forget_Running.IsVisible = true;
                User_Forget_Running.IsRunning = true;

                // A hidden login field sends an empty login, so the "user_login" area relies on
                // the mail alone. Null entry texts are sent as empty strings.
                string User_Login = User_Login_Stack.IsVisible ? (User_Login_Entry.Text ?? "") : "";
                string User_Mail = User_Mail_Entry.Text ?? "";

                // The request runs off the UI thread; the server's reply (errors or advice) is shown
                // as a dialog by CoreAPP_API.
                bool User_Forget_Successful = await Task.Run(() => CoreUserMaster.User_Forget(Forgot_Area, User_Login, User_Mail));

                if (User_Forget_Successful)
                {
                    // Uses the same three-way choice as the title: "password" removes
                    // "menu_user_forgotten_password", and any area other than the first two
                    // removes the activate entry.
                    CoreMenu.Remove(Forgot_Area == "user_login" ? "menu_user_forgotten_login" : Forgot_Area == "password" ? "menu_user_forgotten_password" : "menu_user_forgotten_activate");
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }
            User_Forget_Running.IsRunning = false;
            User_Forget_Running.IsVisible = false;
            User_Forget_Button.IsEnabled = true;
        }
    }
}
