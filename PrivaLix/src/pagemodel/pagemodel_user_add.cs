/*
 * Backs the registration page, which holds the login name, new password, mail address and two
 * consent switches. User_Add_Command passes these to CoreUserMaster.User_Add. On success it
 * rebuilds the menu, drops the registration entry, refreshes the user cache and signals the user
 * list. On failure it leaves the page as it is. Exceptions are reported to CoreExceptionHandler
 * instead of being rethrown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using PrivaLix.config;
using PrivaLix.debug;
using PrivaLix.interfaces;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PrivaLix.pagemodel
{
    class Pagemodel_User_Add : INotifyPropertyChanged
    {
        /// <summary>
        /// This flag is static, so only the first instance ever constructed reads
        /// CoreUserConfig.User_Newsletter_Show. Any later instance keeps the newsletter box hidden
        /// whatever the config says.
        /// </summary>
        private static bool Initialized = false;

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null)
            {
                CoreLog.debug("Pagemodel_User_Add OnPropertyChanged " + propertyName);
                PropertyChanged(this,
                      new PropertyChangedEventArgs(propertyName));
            }
        }

        private bool newsletter_Box_Visible = false;
        private string user_Login_Entry = "";
        private string user_Password_New_Entry = "";
        private string user_Mail_Entry = "";
        private bool user_AGB_Switch = false;
        private bool user_Newsletter_Switch = false;

        /// <summary>
        /// Assigns through the property setter, but no handler can be attached yet, so no event is
        /// raised here. The view reads the value when it binds.
        /// </summary>
        public Pagemodel_User_Add()
        {
            if (!Initialized)
            {
                Initialized = true;
                if (CoreUserConfig.User_Newsletter_Show)
                {
                    Newsletter_Box_Visible = true;
                }
            }
        }

        public ICommand User_Want_To_Login_Command
        {
            get
            {
                // Opens the login menu and then removes the registration menu by name, moving the
                // user from signing up to signing in.
                return new Command(() =>
                {
                    CoreMenu.Navigate_To("menu_user_login");
                    CoreMenu.Remove("menu_user_add");
                });
            }
        }


        public bool Newsletter_Box_Visible
        {
            get => newsletter_Box_Visible;
            set
            {
                if (newsletter_Box_Visible != value)
                {
                    newsletter_Box_Visible = value;
                    OnPropertyChanged();
                }
            }
        }
        public string User_Login_Entry
        {
            get => user_Login_Entry;
            set
            {
                if (user_Login_Entry != value)
                {
                    user_Login_Entry = value;
                    OnPropertyChanged();
                }
            }
        }
        public string User_Password_New_Entry
        {
            get => user_Password_New_Entry;
            set
            {
                if (user_Password_New_Entry != value)
                {
                    user_Password_New_Entry = value;
                    OnPropertyChanged();
                }
            }
        }
        public string User_Mail_Entry
        {
            get => user_Mail_Entry;
            set
            {
                if (user_Mail_Entry != value)
                {
                    user_Mail_Entry = value;
                    OnPropertyChanged();
                }
            }
        }
        public bool User_AGB_Switch
        {
            get => user_AGB_Switch;
            set
            {
                if (user_AGB_Switch != value)
                {
                    user_AGB_Switch = value;
                    OnPropertyChanged();
                }
            }
        }
        public bool User_Newsletter_Switch
        {
            get => user_Newsletter_Switch;
            set
            {
                if (user_Newsletter_Switch != value)
                {
                    user_Newsletter_Switch = value;
                    OnPropertyChanged();
                }
            }
        }

        public ICommand User_Add_Command
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        // The consent switches are sent as the strings "1" and "0". For example,
                        // AGB on and newsletter off give "1" and "0".
                        string Agb_Bestätigung = "0";
                        if(User_AGB_Switch == true)
                        {
                            Agb_Bestätigung = "1";
                        }
                        string Newsletter_Bestätigung = "0";
                        if (User_Newsletter_Switch == true)
                        {
                            Newsletter_Bestätigung = "1";
                        }

                        // The lambda awaits nothing, so User_Add runs on the thread that executed
                        // the command. Only the follow-up UI work is posted to the main thread
                        // below.
                        bool User_Add_Status = CoreUserMaster.User_Add(User_Login_Entry, User_Password_New_Entry, User_Mail_Entry, Agb_Bestätigung, Newsletter_Bestätigung);


                        // The posted block runs after this try has finished, so an exception
                        // raised inside it is not caught by the handler below.
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            if (User_Add_Status == true)
                            {
                                DependencyService.Get<IPage_Manager>().Create_Menu();
                                CoreMenu.Remove("menu_user_add");
                                // After the cache refresh, the user list is told to raise a change
                                // for the property whose name is held in
                                // CoreUserConfig.Table_List_Sync_Possible.
                                DependencyService.Get<IUser_Manager>().User_Cache_Has_Refreshed("");
                                CoreViewmodel.CoreUserList_Instance.OnPropertyChanged(CoreUserConfig.Table_List_Sync_Possible);

                            }
                        });
                    }
                    catch (Exception ex)
                    {

                        CoreExceptionHandler.SentryCoreB7Exception(ex);
                    }
                });
            }
        }


        public ICommand User_Agrement_Open
        {
            get
            {
                return new Command(() =>
                {
                    // Opens CoreUserConfig.User_Condition_Url through the Xamarin.Essentials
                    // Launcher. The command returns without waiting for the returned task.
                    Launcher.OpenAsync(CoreUserConfig.User_Condition_Url);
                });
            }
        }



    }
}
