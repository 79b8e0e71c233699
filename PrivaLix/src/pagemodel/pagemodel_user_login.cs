/*
 * Backs the login page, which holds the entered login name and password. User_Login_Command checks
 * them through CoreUserMaster.User_Login, and the other two commands switch to registration or
 * open the forgotten-data selection. Only a successful login removes the login menu. A failed one
 * changes nothing here, and exceptions go to CoreExceptionHandler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using PrivaLix.debug;
using PrivaLix.interfaces;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PrivaLix.pagemodel
{
    class Pagemodel_User_Login : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null)
            {
                CoreLog.debug("Pagemodel_User_Login OnPropertyChanged " + propertyName);
                PropertyChanged(this,
                      new PropertyChangedEventArgs(propertyName));
            }
        }

        public System.Windows.Input.ICommand User_Want_To_Register_Command
        {
            get
            {
                // Opens the registration menu and removes the login menu, mirroring the
                // registration model's command that goes the other way.
                return new Command(() =>
                {
                    CoreMenu.Navigate_To("menu_user_add");
                    CoreMenu.Remove("menu_user_login");
                });
            }
        }

        private string user_Login_Entry = "";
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

        private string user_Password_Entry = "";
        public string User_Password_Entry
        {
            get => user_Password_Entry;
            set
            {
                if (user_Password_Entry != value)
                {
                    user_Password_Entry = value;
                    OnPropertyChanged();
                }
            }
        }

        public System.Windows.Input.ICommand User_Login_Command
        {
            get
            {
                return new Command(() =>
                {
                    try
                    {
                        // Runs on the thread that executed the command. Only the menu change is
                        // posted to the main thread, and that posted block runs outside the try.
                        bool User_Login_Status = CoreUserMaster.User_Login(User_Login_Entry, User_Password_Entry);

                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            if (User_Login_Status == true)
                            {
                                // Nothing else is reset, so the entered login name and password
                                // remain in this instance after a successful login.
                                CoreMenu.Remove("menu_user_login");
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
         public System.Windows.Input.ICommand User_Forgotten_Something_Command
        {
            get
            {
                // Unlike the register command, this leaves menu_user_login in place while opening
                // the selection menu.
                return new Command(() =>
                {
                    CoreMenu.Navigate_To("menu_user_forgotten_select");
                });
            }
        }
        

    }
}
