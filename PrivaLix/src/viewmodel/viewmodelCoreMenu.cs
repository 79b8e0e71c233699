/*
 * Backs the side menu. It exposes the menu groups, the signed-in user's name and which of two
 * header stacks to show, and it turns a tapped item or either user command into a
 * CoreMenu.Navigate_To call. The login-related values are computed from the run-time value
 * User_Login on each read. Views therefore see a change only after User_Has_Login or
 * User_Has_Logout raises the notifications.
 */
using System.ComponentModel;
using System.Collections.Generic;

using Xamarin.Forms;

using System.Windows.Input;
using PrivaLix.debug;

namespace PrivaLix.viewmodel
{
    public class viewmodelCoreMenu : INotifyPropertyChanged
    {

        public string User_Name
        {
            get { return CoreRun.Get<string>("User_Login"); }
        }

        #region ICommands

        /// <summary>
        /// Each read creates a new Command. The string parameter is ignored.
        /// </summary>
        public ICommand User_Login_Command => new Command<string>((string _) => {
            CoreMenu.Navigate_To("menu_user_login");
        });

        public ICommand User_Self_Edit_Command => new Command<string>((string _) => {
            CoreMenu.Navigate_To("menu_user_self_edit");
        });
        #endregion

        #region PropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
        private List<Menu_List> menuList { get; set; }
        public ListView Menu_ListView { get; set; }
        public CollectionView Menu_CollectionView { get; set; }
        /// <summary>
        /// Returns the stored list as is, which is null until it is first set.
        /// </summary>
        public List<Menu_List> MenuList
        {
            get
            {
                if (menuList != null)
                {
                    return menuList;
                }
                else
                {
                    return menuList;
                }
            }
            set
            {
                CoreLog.debug("viewmodelMenu change MenuList");

                menuList = value;
                OnPropertyChanged("MenuList");
            }
        }

        /// <summary>
        /// A write-only selection sink. Reading gives null, and each set navigates to the item's
        /// Id.
        /// </summary>
        public Menu_Item MenuItemClick
        {
            get
            {
                return null;
            }
            set
            {
                // If the view's SelectedItem is bound here, clearing it below comes back into this
                // setter as null, and this return ends that call.
                if (value == null) return;
                string to_go = value.Id; // 取得點選的id
                // 取消選取
                if (Menu_CollectionView != null)
                {
                    // Clearing lets the same item be tapped again and still count as a change.
                    // When no CollectionView is set, Menu_ListView must be set.
                    Menu_CollectionView.SelectedItem = null;
                }
                else
                {
                    Menu_ListView.SelectedItem = null;

                }
                CoreLog.debug("viewmodelMenu open " + to_go);

                CoreMenu.Navigate_To(to_go);
            }
        }

        private bool User_Is_Logged_In { get; set; }
        /// <summary>
        /// True when User_Name is null, empty or whitespace. User_Is_Login_Stack_Show is always its
        /// opposite.
        /// </summary>
        public bool User_Not_Login_Stack_Show
        {
            get
            {
                if (string.IsNullOrWhiteSpace(User_Name))
                    return true;
                else
                    return false;
            }
        }

        public bool User_Is_Login_Stack_Show
        {
            get
            {
                if (string.IsNullOrWhiteSpace(User_Name))
                    return false;
                else
                    return true;
            }
        }

        /// <summary>
        /// Call after User_Login changes, so that bound views re-read the name and both stack
        /// flags.
        /// </summary>
        public void User_Has_Login()
        {
            OnPropertyChanged("User_Is_Login_Stack_Show");
            OnPropertyChanged("User_Not_Login_Stack_Show");
            OnPropertyChanged("User_Name");
        }
        /// <summary>
        /// Does not notify User_Name, so only the two stack flags are re-read.
        /// </summary>
        public void User_Has_Logout()
        {
            OnPropertyChanged("User_Is_Login_Stack_Show");
            OnPropertyChanged("User_Not_Login_Stack_Show");
        }
    }
}
