using System.Windows.Input;
using PrivaLix;
using Xamarin.Forms;

namespace ELRITO.ic_event
{
    /// <summary>
    /// BindingContext of pageSettings: each cell passes a menu id as CommandParameter, which is
    /// opened through the menu navigation.
    /// </summary>
    public class onClickPageChange
    {
        public ICommand OnClickPageChange
        {
            get
            {
                return new Command<string>((Page_Navigation_Name) =>
                {
                    CoreMenu.Navigate_To(Page_Navigation_Name);
                });
            }
        }
    }
}
