/*
 * Backs a debug page that stays locked until a fixed passphrase is typed. Unlocking swaps the
 * passphrase input for the debug content, which offers commands that open the cache, notification
 * and function debug menus. The bindable flags raise PropertyChanged only when their value really
 * changes. The passphrase check and the unlock both go through
 * Pagemodel_CoreHolder.Pagemodel_Debug_Run, so they act on the shared instance and not necessarily
 * on the object whose command was invoked.
 */
using PrivaLix.debug;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using System.Windows.Input;
using Xamarin.Essentials;

namespace PrivaLix.pagemodel
{
    internal class Pagemodel_Debug : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Logs and raises the event only when a handler is attached. CallerMemberName fills in the
        /// calling property's name, so each setter calls this with no argument.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null)
            {
                CoreLog.debug("Pagemodel_Debug OnPropertyChanged " + propertyName);
                PropertyChanged(this,
                      new PropertyChangedEventArgs(propertyName));
            }
        }
        private bool debug_Has_Unlocked = false;
        public bool Debug_Has_Unlocked
        {
            get => debug_Has_Unlocked;
            set
            {
                if (debug_Has_Unlocked != value)
                {
                    debug_Has_Unlocked = value;
                    OnPropertyChanged();
                }
            }
        }
        /// <summary>
        /// Starts true while Debug_Content_Visible starts false, so a fresh instance shows only the
        /// passphrase input. Unlock_Debug_Area flips both, and no code here sets them back.
        /// </summary>
        private bool password_Input_Visible = true;
        public bool Password_Input_Visible
        {
            get => password_Input_Visible;
            set
            {
                if (password_Input_Visible != value)
                {
                    password_Input_Visible = value;
                    OnPropertyChanged();
                }
            }
        }
        private bool debug_Content_Visible = false;
        public bool Debug_Content_Visible
        {
            get => debug_Content_Visible;
            set
            {
                if (debug_Content_Visible != value)
                {
                    debug_Content_Visible = value;
                    OnPropertyChanged();
                }
            }
        }
        /// <summary>
        /// Sets all three flags on the shared instance. Each setter raises its own change event, so
        /// bound views update in the order shown.
        /// </summary>
        public void Unlock_Debug_Area()
        {
            Pagemodel_CoreHolder.Pagemodel_Debug_Run.Debug_Has_Unlocked = true;
            Pagemodel_CoreHolder.Pagemodel_Debug_Run.Password_Input_Visible = false;
            Pagemodel_CoreHolder.Pagemodel_Debug_Run.Debug_Content_Visible = true;
        }
        
        private string debug_Password_Entry = "";
        public string Debug_Password_Entry
        {
            get => debug_Password_Entry;
            set
            {
                if (debug_Password_Entry != value)
                {
                    debug_Password_Entry = value;
                    OnPropertyChanged();
                }
            }
        }

        public ICommand Open_Debug_Menu
        {
            get
            {
                // A new Command is built on every read of this property. A mismatching entry does
                // nothing: it shows no message and does not reset the entry.
                return new Command(() =>
                {
                    if (Pagemodel_CoreHolder.Pagemodel_Debug_Run.Debug_Password_Entry == "sxapping")
                    {
                        Pagemodel_CoreHolder.Pagemodel_Debug_Run.Unlock_Debug_Area();
                    }
                });
            }
        }

        public ICommand Open_Debug_Cache_List
        {
            get
            {
                return new Command(() =>
                {
                    CoreMenu.Navigate_To("menu_debug_cache");
                });
            }
        }

        public ICommand Open_Debug_Notification_List
        {
            get
            {
                return new Command(() =>
                {
                    CoreMenu.Navigate_To("menu_debug_notification");
                });
            }
        }
        public ICommand Open_Debug_Function_List
        {
            get
            {
                return new Command(() =>
                {
                    CoreMenu.Navigate_To("menu_debug_function");
                });
            }
        }
    }
}
