/*
 * Backs the page where the signed-in user changes their mail address or password, takes a profile
 * photo, logs out or deletes the account. The constructor copies XAML controls into static fields,
 * and one click handler picks the action by comparing the sender with each button. Mail and
 * password changes run on a background task through User_Self_Edit_Do and
 * User_Self_Password_Edit_Do, each posting a key/value dictionary to CoreConfig.API_URL. Each
 * method catches its exceptions and reports them to CoreExceptionHandler instead of rethrowing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PrivaLix.config;
using PrivaLix.debug;
using PrivaLix.viewmodel;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System.Threading.Tasks;

namespace PrivaLix.page
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageUserSelfEdit : ContentPage
    {

        // Static
        public static Entry User_Mail_Entry;
        /// <summary>
        /// These are static and set in the constructor, so each newly built page overwrites them
        /// and they point at the controls of the most recently created instance.
        /// </summary>
        public static Image User_Pic_Image;
        public static string User_Pic_Base64_Start;
        public static string User_Pic_Base64;
        public static Entry User_PasswortOld_Entry;
        public static Entry User_Passwort1_Entry;
        public static Entry User_Passwort2_Entry;



        public pageUserSelfEdit()
        {
            // The true/false flag pairs this start mark with the stop mark at the end of the
            // constructor, which still runs after a caught exception.
            CorePerformance.Track("UserB7 pageUserSelfEdit", true);

            try
            {
                // Init
                InitializeComponent();

                // An empty App_Icon hides the image rather than assigning an empty source.
                if (CoreConfig.App_Icon != "") { App_Icon_Image.Source = CoreConfig.App_Icon; }
                else { App_Icon_Image.IsVisible = false; }

                User_Mail_Entry = User_Mail;
                // The entry is prefilled only when the cached login mail key exists, so on a first
                // login it stays empty.
                if (CorePreferences.ContainsKey("Login_Cache_User_Mail")) { User_Mail_Entry.Text = CoreRun.Get<string>("Login_Cache_User_Mail", null, false); }
                User_Pic_Image = User_Pic;
                User_Pic_Base64_Start = "";

                User_PasswortOld_Entry = User_PasswortOld;
                User_Passwort1_Entry = User_Passwort1;
                User_Passwort2_Entry = User_Passwort2;
            }
            catch (Exception e)
            {
                CoreExceptionHandler.SentryCoreB7Exception(e);

            }

            CorePerformance.Track("UserB7 pageUserSelfEdit", false);
        }

        // Function
        public bool User_Self_Edit_Do(string User_Mail)
        {
            CorePerformance.Track("UserB7 pageUserSelfEdit User_Self_Edit_Do", true);

            try
            {
                // The "page" entry tells the API which action to run; the mail is sent as typed,
                // while the password method Base64-encodes its values.
                Dictionary<string, string> d = new Dictionary<string, string>() { { "page", "user_data_edit" }, { "User_Mail", User_Mail } };
                CoreAPP_API.PostJSONObjectToURL(CoreConfig.API_URL, d, true);
            }
            catch (Exception e)
            {
                CoreExceptionHandler.SentryCoreB7Exception(e);

            }

            CorePerformance.Track("UserB7 pageUserSelfEdit User_Self_Edit_Do", false);

            // Returns true whether the post succeeded, failed or threw, and the API reply is not
            // read.
            return true;
        }

        public bool User_Self_Password_Edit_Do(string User_PasswortOld_String, string User_Passwort1_String, string User_Passwort2_String)
        {
            CorePerformance.Track("UserB7 pageUserSelfEdit User_Self_Password_Edit_Do", true);

            try
            {
                // Each of the three passwords is Base64-encoded separately, and the two new copies
                // are sent without being compared here first.
                Dictionary<string, string> d = new Dictionary<string, string>() {
                    { "page", "user_password_edit" },
                    { "User_PasswordOld",  CoreCoding.Base64Encode(User_PasswortOld_String) },
                    { "User_Password1",  CoreCoding.Base64Encode(User_Passwort1_String) },
                    { "User_Password2",  CoreCoding.Base64Encode(User_Passwort2_String) } };
                Dictionary<string, object> r = CoreAPP_API.PostJSONObjectToURL(CoreConfig.API_URL, d, true);
                // Fields are cleared only when a "Status" key exists and its string form is
                // exactly "1"; a missing key or any other value keeps the typed text.
                if ( r.ContainsKey("Status") && r["Status"].ToString() =="1")
                {
                    // This runs inside Task.Run from ButtonOnClicked, so changing the Entry texts
                    // is marshalled back to the UI thread.
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        User_PasswortOld.Text = "";
                        User_Passwort1.Text = "";
                        User_Passwort2.Text = "";
                    });
                }

            }
            catch (Exception e)
            {
                CoreExceptionHandler.SentryCoreB7Exception(e);

            }

            CorePerformance.Track("UserB7 pageUserSelfEdit User_Self_Password_Edit_Do", false);

            return true;
        }

        private async void Image_Select_Clicked(object sender, EventArgs e)
        {
            CorePerformance.Track("UserB7 pageUserSelfEdit Image_Select_Clicked", true);

            try
            {
                // The plugin must be initialised before its availability flags below can be read.
                await CrossMedia.Current.Initialize();

                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    // The alert is not awaited, and this return leaves before the closing Track
                    // call.
                    _ = DisplayAlert("No Camera", ":( No camera available.", "OK");
                    return;
                }

                MediaFile file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                {
                    Directory = "Sample",
                    Name = "test.jpg"
                });

                // A cancelled capture returns null, leaving the current picture unchanged.
                if (file == null) return;
                // The factory calls file.GetStream() whenever the image loads its source, so the
                // MediaFile must remain usable while the preview shows it.
                User_Pic_Image.Source = ImageSource.FromStream(() => {
                    return file.GetStream();
                });
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }

            CorePerformance.Track("UserB7 pageUserSelfEdit Image_Select_Clicked", false);
        }




        private async void ButtonOnClicked(object sender, EventArgs e)
        {
            try
            {
                CoreLog.debug("UserB7 pageUserSelfEdit OnClicked tigger", false);

                // Every button wired to this handler must be a ButtonWithBusyIndicator, because
                // btn is used without a null check.
                PrivaLix.helper.ButtonWithBusyIndicator btn = sender as PrivaLix.helper.ButtonWithBusyIndicator;
                btn.ButtonClickStart();

                if (sender == User_Data_Change)
                {
                    // The network call runs off the UI thread, and ButtonClickEnd is posted back
                    // to the main thread once it returns.
                    await Task.Run(() =>
                    {
                        User_Self_Edit_Do(User_Mail_Entry.Text);
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            btn.ButtonClickEnd();
                        });
                    });
                }
                else if (sender == User_Password_Change)
                {
                    await Task.Run(() =>
                    {
                        User_Self_Password_Edit_Do(User_PasswortOld_Entry.Text, User_Passwort1_Entry.Text, User_Passwort2_Entry.Text);
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            btn.ButtonClickEnd();
                        });
                    });
                }
                else if (sender == User_Logout)
                {
                    // Logout and page removal run directly on the UI thread, with no background
                    // task.
                    CoreUserMaster.User_Logout();

                    CoreViewmodel.CoreNavigation_Instance.Remove_Page(this);
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        btn.ButtonClickEnd();
                    });
                }
                else if (sender == User_Delete)
                {
                    var answer = await DisplayAlert(PrivaLix.helper.Translator.Instance["Are_You_Sure"], PrivaLix.helper.Translator.Instance["User_Delete_Sure_Text"], PrivaLix.helper.Translator.Instance["Yes"], PrivaLix.helper.Translator.Instance["No"]);

                    // The && short-circuits, so User_Delete is called only after the user answers
                    // yes, and logout and page removal happen only when it returns true.
                    if (answer && CoreUserMaster.User_Delete() == true)
                    {
                        CoreUserMaster.User_Logout();
                        CoreViewmodel.CoreNavigation_Instance.Remove_Page(this);
                    }
                    // The busy state ends in every case, including when the user answers no or the
                    // deletion fails.
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        btn.ButtonClickEnd();
                    });
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);

            }

        }
    }
}
