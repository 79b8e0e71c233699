using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ELRITO.ic_pagemodel;
using SQLite;
using PrivaLix.debug;
using PrivaLix.helper;

namespace ELRITO.ic_page
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageFirst_Start : ContentPage
    {
        public pageFirst_Start()
        {
            CorePerformance.Track(nameof(pageFirst_Start), true);
            try
            {
                InitializeComponent();
                NavigationPage.SetBackButtonTitle(this, Translator.Instance["Back"]);

                BindingContext = Pagemodel_Holder.Pagemodel_First_Try_Instance;

            }
            catch (System.Exception e)
            {
                // Reports and swallows the error, so the page still opens, possibly without its
                // layout or binding.
                CoreExceptionHandler.SentryException(e);

            }



            // Runs after the try/catch so the timing span is closed even when setup throws; the
            // true/false pair must stay balanced.
            CorePerformance.Track(nameof(pageFirst_Start), false);
        }

       
    }
}
