/*
 * Backs the page where a user picks what was forgotten. Each of the three commands opens the
 * matching recovery menu, for the login name, the password or the account activation, and then
 * removes the selection menu by name. Any exception from either menu call is reported through
 * CoreExceptionHandler and not rethrown, so a failed navigation surfaces no error to the caller.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace PrivaLix.pagemodel
{
    internal class Pagemodel_User_Forgotten_Select : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises the event only when a handler is attached, with the caller's name filled in by
        /// CallerMemberName.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null)
            {
                PrivaLix.debug.CoreLog.debug("Pagemodel_User_Forgotten_Select OnPropertyChanged " + propertyName);
                PropertyChanged(this,
                      new PropertyChangedEventArgs(propertyName));
            }
        }

        public System.Windows.Input.ICommand User_Forgot_Login_Command
        {
            get
            {
                // The lambda is marked async but awaits nothing, so both menu calls run
                // synchronously when the command executes. The two other commands follow the same
                // order: open first, remove second.
                return new Command(async () =>
                {
                    try
                    {

                        CoreMenu.Navigate_To("menu_user_forgotten_login");
                        CoreMenu.Remove("menu_user_forgotten_select");
                    }
                    catch (Exception ex)
                    {
                        debug.CoreExceptionHandler.SentryCoreB7Exception(ex);
                    }
                });
            }
        }

        public System.Windows.Input.ICommand User_Forgot_Password_Command
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {

                        CoreMenu.Navigate_To("menu_user_forgotten_password");
                        CoreMenu.Remove("menu_user_forgotten_select");
                    }
                    catch (Exception ex)
                    {
                        debug.CoreExceptionHandler.SentryCoreB7Exception(ex);
                    }
                });
            }
        }


        public System.Windows.Input.ICommand User_Forgot_Activate_Command
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {

                        CoreMenu.Navigate_To("menu_user_forgotten_activate");
                        CoreMenu.Remove("menu_user_forgotten_select");
                    }
                    catch (Exception ex)
                    {
                        debug.CoreExceptionHandler.SentryCoreB7Exception(ex);
                    }
                });
            }
        }
    }
}
