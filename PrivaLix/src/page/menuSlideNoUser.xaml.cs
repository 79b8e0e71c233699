using PrivaLix.debug;
using PrivaLix.viewmodel;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static PrivaLix.CoreViewmodel;

namespace PrivaLix.page
{
    /// <summary>
    /// Side menu for apps where users cannot register (CoreUserConfig.User_Can_Register false):
    /// menuSlideDefault without the user header, so no login or account entry point.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class menuSlideNoUser : ContentPage
    {
        private bool Menu_Has_Click_Right_Now { get; set; } = false;
        public menuSlideNoUser()
        {
            CorePerformance.Track("menuSlideNoUser", true);
            try
            {
                DependencyService.Get<PrivaLix.interfaces.IPage_Manager>().Create_Menu();
                InitializeComponent();
                // Same shared menu instance as menuSlideDefault; it resets this list's selection.
                CoreMenu_Instance.Menu_CollectionView = MenuItemList;
                BindingContext = CoreMenu_Instance;
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }
            CorePerformance.Track("menuSlideNoUser", false);
        }

        private async void OnMenuSelected(object sender, EventArgs e)
        {
            try
            {
                // Ignores repeat taps while an entry is still opening.
                if (Menu_Has_Click_Right_Now) return;
                Menu_Has_Click_Right_Now = true;

                var layout = (StackLayout)sender;
                if (layout.BindingContext is Menu_Item item)
                {
                    CoreMenu_Instance.Menu_CollectionView.SelectedItem = null;
                    CoreLog.debug("menuSlideNoUser OnMenuSelected open " + item.Id);
                    CoreMenu.Navigate_To(item.Id);
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }
            Menu_Has_Click_Right_Now = false;
        }
    }

}
