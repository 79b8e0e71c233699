/*
 * Builds the master-detail shell: the slide menu depends on whether user registration is allowed,
 * and the given main page is wrapped in a navigation page colored from the "colorHeader" resource.
 */
using Xamarin.Forms;
using PrivaLix.debug;
namespace PrivaLix.page
{
    public class indexDefault : MasterDetailPage
    {
        public indexDefault(ContentPage Page_Main)
        {
            CorePerformance.Track(nameof(indexDefault), true);
            if (config.CoreUserConfig.User_Can_Register)
                Master = new page.menuSlideDefault();
            else
                Master = new page.menuSlideNoUser();
            Detail = new NavigationPage(Page_Main)
            {
                BarBackgroundColor = (Color)Application.Current.Resources["colorHeader"]
            };
            // Registers this page with the shared navigation instance so other code can reach it.
            CoreViewmodel.CoreNavigation_Instance.MasterDetail_Navigation = this;
            CorePerformance.Track(nameof(indexDefault), false);
        }
    }
}
