/*
 * Builds a page from its compiled XAML and binds it to a shared page model from
 * Pagemodel_CoreHolder, wrapping construction in start and stop timing calls.
 */
using PrivaLix.debug;
using PrivaLix.helper;
using PrivaLix.pagemodel;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaLix.page
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageUser_Forgotten_Select : ContentPage
    {
        public pageUser_Forgotten_Select()
        {
            CorePerformance.Track("UserB7 " + nameof(pageUser_Forgotten_Select), true);
            try
            {
                InitializeComponent();

                this.BindingContext = Pagemodel_CoreHolder.Pagemodel_User_Forgotten_Select_Run;
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }
            // Sits outside the try block, so the timing opened with true is closed even when setup
            // throws.
            CorePerformance.Track("UserB7 " + nameof(pageUser_Forgotten_Select), false);
        }
    }
}
