using ELRITO.ic_helper;
using System.Runtime.CompilerServices;
using ELRITO.ic_model.ic_country;
using ELRITO.ic_method;
using Plugin.Iconize;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ELRITO.ic_helper.cConstant;

namespace ELRITO.ic_page
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pagePerson : ContentPage
    {
        public pagePerson()
        {
            // Builds the page from its XAML, which wires each entry's tap to OnPersonSelected;
            // call before using any elements.
            InitializeComponent();
        }
    }
}
