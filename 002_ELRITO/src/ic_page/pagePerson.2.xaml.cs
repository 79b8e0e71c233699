using Forms9Patch;
using ELRITO.DataBase;
using ELRITO.RepetativeClasses;
using ELRITO.RepetativeClasses_InvoiceSelect;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace ELRITO.ic_page
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pagePerson : ContentPage
    {
    }
}
