/*
 * Builds a slide-out menu page: construction creates the menu through a dependency service,
 * inflates the XAML, hands the item list to the shared menu instance and binds to it, wrapped in
 * paired CorePerformance.Track calls. Tapping a row navigates to its bound item's Id. Failures in
 * either path are reported to the exception handler, not rethrown.
 */
using PrivaLix.debug;
using PrivaLix.viewmodel;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static PrivaLix.CoreViewmodel;

namespace PrivaLix.page
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class menuSlideDefault : ContentPage
    {
        private bool Menu_Has_Click_Right_Now { get; set; } = false;
        public menuSlideDefault()
        {
            CorePerformance.Track("menuSlideDefault", true);
            try
            {
                DependencyService.Get<PrivaLix.interfaces.IPage_Manager>().Create_Menu();
                InitializeComponent();
                #region components
                // Must follow InitializeComponent, which creates MenuItemList.
                CoreMenu_Instance.Menu_CollectionView = MenuItemList;
                BindingContext = CoreMenu_Instance;
                #endregion components
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }
            // Sits after the catch, so the tracking pair is closed even when setup throws.
            CorePerformance.Track("menuSlideDefault", false);
        }

        private async void OnMenuSelected(object sender, EventArgs e)
        {
            try
            {
                // Ignores repeat taps while an entry is still opening; the flag is cleared once
                // the tap is handled, also when it opens nothing or fails.
                if (Menu_Has_Click_Right_Now) return;
                Menu_Has_Click_Right_Now = true;

                CoreLog.debugJSON("menuSlideDefault OnMenuSelected", e);
                // Any sender other than a StackLayout throws here and lands in the catch below.
                var layout = (StackLayout)sender;
                if (layout.BindingContext is Menu_Item item)
                {
                    var Link_Open = item.Id;
                    CoreMenu_Instance.Menu_CollectionView.SelectedItem = null;
                    CoreLog.debug("menuSlideDefault OnMenuSelected open " + Link_Open);
                    CoreMenu.Navigate_To(Link_Open);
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
