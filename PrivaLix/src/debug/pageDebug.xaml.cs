/*
 * Builds the debug page's XAML layout, then binds it to a shared debug page model, passing any
 * exception from that lookup to CoreExceptionHandler so construction continues.
 */
using System;

using PrivaLix.helper;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaLix.debug
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageDebug : ContentPage
    {
        public pageDebug()
        {
            InitializeComponent();

            try
            {
                BindingContext = PrivaLix.pagemodel.Pagemodel_CoreHolder.Pagemodel_Debug_Run;
            }
            catch (Exception ex)
            {
                // After this, the page stays without a binding context.
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }
        }
    }
}
