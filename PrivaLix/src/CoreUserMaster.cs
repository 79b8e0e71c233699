/*
 * Account actions against the app's API: sign-up, login, account deletion, reminders for login,
 * password or activation, mail and password changes, and a local logout. Each remote action posts
 * a page parameter plus fields to CoreConfig.API_URL and counts only a Status of "1" as success.
 * On any exception it reports the error and returns false instead of throwing. A successful
 * sign-up or login stores User_ID, User_Login and User_Login_Hash in CoreRun, rewinds the sync
 * cursor, starts device and user-data sync in the background and rebuilds the menu. Deletion and
 * logout wipe the local database and reset those three values.
 */
using PrivaLix.config;
using PrivaLix.debug;
using PrivaLix.db;
using PrivaLix.interfaces;
using PrivaLix.viewmodel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Plugin.FirebasePushNotification;
using Xamarin.Essentials;

namespace PrivaLix
{
    // This class represents all data and methods for the user account
    public class CoreUserMaster
    {
        /// <summary>
        /// The agreement and newsletter switch texts are passed through to the API exactly as
        /// given.
        /// </summary>
        public static bool User_Add(string User_Login, string User_Password, string User_Mail, string AGB_Switch_Text, string Newsletter_Switch_Text)
        {
            CorePerformance.Track("MelroVan UserMaster User_Add");

            bool User_Add_Successful = false;

            try
            {
                // The single password is Base64 encoded and fills both User_Password1 and
                // User_Password2, so the two always match.
                Dictionary<string, string> parameters = new Dictionary<string, string>
                {
                    { "page", "user_add" },
                    { "User_Login_New", User_Login },
                    { "User_Mail_New", User_Mail },
                    { "User_Password1", CoreCoding.Base64Encode(User_Password) },
                    { "User_Password2", CoreCoding.Base64Encode(User_Password) },
                    { "agb", AGB_Switch_Text },
                    { "User_Newsletter_Add", Newsletter_Switch_Text }
                };

                Dictionary<string, object> Response = CoreAPP_API.PostJSONObjectToURL(CoreConfig.API_URL, parameters, true);

                // Any answer other than Status "1", including one with no Status, returns false
                // with nothing stored. The saves below run in order, so a missing User_Login or
                // User_Login_Hash throws after User_ID is already saved, and the method still
                // returns false.
                if (Response.ContainsKey("Status") && Response["Status"].ToString() == "1")
                {
                    //Save Login

                    CoreRun.Save<int>("User_ID", int.Parse(Response["User_ID"].ToString()));
                    CoreRun.Save<string>("User_Login", Response["User_Login"].ToString());
                    CoreRun.Save<string>("User_Login_Hash", Response["User_Login_Hash"].ToString());

                    CoreUserSync.Reset_Last_DateTime(); // Set Cursor back to 1970

                    // Add Device als Mobile Device

                    Task.Run(async () => { CoreAPP_API.Sync_Mobile_Device(); Xamarin.Forms.DependencyService.Get<IUser_Manager>().Sync_User_Data(true); });

                    //Update Menü

                    Xamarin.Forms.DependencyService.Get<IPage_Manager>().Create_Menu();
                    // These menu and user updates run on the calling thread right after the
                    // background sync is started, without waiting for that sync to finish.
                    CoreViewmodel.CoreMenu_Instance.User_Has_Login();
                    Xamarin.Forms.DependencyService.Get<IUser_Manager>().User_Has_Login();
					Xamarin.Forms.DependencyService.Get<IPage_Manager>().Check_Flyout_Default_Page();

                    User_Add_Successful = true;
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }

            CorePerformance.Track("MelroVan UserMaster User_Add", false);
            return User_Add_Successful;
        }

        public static bool User_Login(string User_Login, string User_Password)
        {
            CorePerformance.Track("MelroVan UserMaster User_Login");

            bool User_Login_Successful = false;

            try
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>
                {
                    { "page", "login" },
                    { "User_Login", User_Login },
                    { "User_Password", CoreCoding.Base64Encode(User_Password) }
                };

                Dictionary<string, object> Response = CoreAPP_API.PostJSONObjectToURL(CoreConfig.API_URL, parameters, true);

                if (Response.ContainsKey("Status") && Response["Status"].ToString() == "1")
                {
                    // Unlike User_Add, login first resets the local database with
                    // Wipe_DB_To_Factory_Setting, and only then saves the new login values.
                    CoreDB.Wipe_DB_To_Factory_Setting();

                    //Save Login

                    CoreRun.Save<int>("User_ID", int.Parse(Response["User_ID"].ToString()));
                    CoreRun.Save<string>("User_Login", Response["User_Login"].ToString());
                    CoreRun.Save<string>("User_Login_Hash", Response["User_Login_Hash"].ToString());

                    CoreUserSync.Reset_Last_DateTime(); // Set Cursor back to 1970

                    // Add Device als Mobile Device

                    Task.Run(async () => { CoreAPP_API.Sync_Mobile_Device(); Xamarin.Forms.DependencyService.Get<IUser_Manager>().Sync_User_Data(false); });

					//Update Menü

					Xamarin.Forms.DependencyService.Get<IPage_Manager>().Create_Menu();
                    CoreViewmodel.CoreMenu_Instance.User_Has_Login();
                    Xamarin.Forms.DependencyService.Get<IUser_Manager>().User_Has_Login();
					Xamarin.Forms.DependencyService.Get<IPage_Manager>().Check_Flyout_Default_Page();

                    User_Login_Successful = true;
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }

            CorePerformance.Track("MelroVan UserMaster User_Login", false);
            return User_Login_Successful;
        }

        public static bool User_Delete()
        {
            CorePerformance.Track("MelroVan UserMaster User_Delete");

            bool User_Delete_Successful = false;

            try
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>
                {
                    { "page", "user_delete" }
                };

                // The request carries only the page name, with no user fields. Local data and
                // login values are cleared only after the server answers with Status "1".
                Dictionary<string, object> Response = CoreAPP_API.PostJSONObjectToURL(CoreConfig.API_URL, parameters, true);

                if (Response.ContainsKey("Status") && Response["Status"].ToString() == "1")
                {
                    //Clear User Data

                    CoreDB.Wipe_DB_To_Factory_Setting();

                    //Del Login

                    CoreRun.Save<int>("User_ID", 0);
                    CoreRun.Save<string>("User_Login", "");
                    CoreRun.Save<string>("User_Login_Hash", "");

                    CoreUserSync.Reset_Last_DateTime(); // Set Cursor back to 1970

                    // Del Menü

                    Xamarin.Forms.DependencyService.Get<IPage_Manager>().Create_Menu();
                    // The logout path calls User_Has_Logout. Unlike sign-up and login, it does not
                    // call Check_Flyout_Default_Page.
                    CoreViewmodel.CoreMenu_Instance.User_Has_Logout();
                    Xamarin.Forms.DependencyService.Get<IUser_Manager>().User_Has_Logout();

                    // PageView

                    CoreViewmodel.CoreUserList_Instance.OnPropertyChanged(CoreUserConfig.Table_List_Sync_Possible);

                    User_Delete_Successful = true;
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }

            CorePerformance.Track("MelroVan UserMaster User_Delete", false);
            return User_Delete_Successful;
        }

        public static bool User_Forget(String Forgot_Area, string User_Login, string User_Mail)
        {
            CorePerformance.Track("MelroVan UserMaster User_Forget");

            bool User_Forget_Successful = false;

            try
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();

                // The area selects the endpoint: "user_login" and "password" each map to their own
                // page, and any other value, null included, requests activation.
                if (Forgot_Area == "user_login")
                {
                    parameters["page"] = "user_forgot_login";
                }
                else if (Forgot_Area == "password")
                {
                    parameters["page"] = "user_forgot_password";
                }
                else
                {
                    parameters["page"] = "user_forgot_activate";
                }

                // Both fields are sent whichever area is chosen.
                parameters["User_Login"] = User_Login;
                parameters["User_Mail"] = User_Mail;

                Dictionary<string, object> Response = CoreAPP_API.PostJSONObjectToURL(CoreConfig.API_URL, parameters, true);

                if (Response.ContainsKey("Status") && Response["Status"].ToString() == "1")
                {
                    User_Forget_Successful = true;
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }

            CorePerformance.Track("MelroVan UserMaster User_Forget", false);
            return User_Forget_Successful;
        }

        /// <summary>
        /// Only the new mail is sent. Nothing local is updated, and success shows only in the
        /// return value.
        /// </summary>
        public static bool User_Self_Edit_Do(string User_Mail)
        {
            CorePerformance.Track("MelroVan UserMaster User_Self_Edit_Do");

            bool User_Self_Edit_Do_Successful = false;

            try
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>
                {
                    { "page", "user_data_edit" },
                    { "User_Mail", User_Mail }
                };

                Dictionary<string, object> Response = CoreAPP_API.PostJSONObjectToURL(CoreConfig.API_URL, parameters, true);

                if (Response.ContainsKey("Status") && Response["Status"].ToString() == "1")
                {
                    User_Self_Edit_Do_Successful = true;
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }

            CorePerformance.Track("MelroVan UserMaster User_Self_Edit_Do", false);
            return User_Self_Edit_Do_Successful;
        }

        public static bool User_Self_Password_Edit_Do(string User_PasswortOld, string User_Passwort1, string User_Passwort2)
        {
            CorePerformance.Track("MelroVan UserMaster User_Self_Password_Edit_Do");

            bool User_Self_Password_Edit_Do_Successful = false;

            try
            {

                // All three passwords are Base64 encoded and sent as given. Nothing here checks
                // that the two new ones match, and the result depends only on Status.
                Dictionary<string, string> parameters = new Dictionary<string, string>
                {
                    { "page", "user_password_edit" },
                    { "User_PasswordOld", CoreCoding.Base64Encode(User_PasswortOld) },
                    { "User_Password1", CoreCoding.Base64Encode(User_Passwort1) },
                    { "User_Password2", CoreCoding.Base64Encode(User_Passwort2) }
                };

                Dictionary<string, object> Response = CoreAPP_API.PostJSONObjectToURL(CoreConfig.API_URL, parameters, true);

                if (Response.ContainsKey("Status") && Response["Status"].ToString() == "1")
                {
                    User_Self_Password_Edit_Do_Successful = true;
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }

            CorePerformance.Track("MelroVan UserMaster User_Self_Password_Edit_Do", false);
            return User_Self_Password_Edit_Do_Successful;
        }

        public static bool User_Logout()
        {
            CorePerformance.Track("MelroVan UserMaster User_Logout");

            // Logout is local only and makes no API call. The result stays false when User_ID is 0
            // or lower, so a second logout in a row returns false.
            bool GoLogout = false;

            try
            {
                //Only when Logged in
                if (CoreRun.Get<int>("User_ID", null) > 0)
                {
                    //Clear User Data

                    CoreDB.Wipe_DB_To_Factory_Setting();

                    //Del Login

                    CoreRun.Save<int>("User_ID", 0);
                    CoreRun.Save<string>("User_Login", "");
                    CoreRun.Save<string>("User_Login_Hash", "");

                    CoreUserSync.Reset_Last_DateTime(); // Set Cursor back to 1970

                    // Del Menü

                    Xamarin.Forms.DependencyService.Get<IPage_Manager>().Create_Menu();
                    // As with User_Delete, the list view is then told that
                    // Table_List_Sync_Possible changed, so bound views re-read it with no user
                    // logged in.
                    CoreViewmodel.CoreMenu_Instance.User_Has_Logout();
                    Xamarin.Forms.DependencyService.Get<IUser_Manager>().User_Has_Logout();

                    // PageView

                    CoreViewmodel.CoreUserList_Instance.OnPropertyChanged(CoreUserConfig.Table_List_Sync_Possible);

                    GoLogout = true;
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }

            CorePerformance.Track("MelroVan UserMaster User_Logout", false);
            return GoLogout;
        }
    }
}
