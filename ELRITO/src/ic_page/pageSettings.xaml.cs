/*
 * Builds the settings page from compiled XAML and binds it to a new onClickPageChange object.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ELRITO.ic_event;
using PrivaLix.debug;
using Plugin.Iconize;
using PrivaLix.helper;

namespace ELRITO.ic_page
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class pageSettings : ContentPage
    {
        public pageSettings()
        {
			try
			{
				InitializeComponent();
				BindingContext = new onClickPageChange();
			}
			catch (Exception ex)
			{
				// Failures are reported here, not rethrown, so construction still succeeds; if
				// InitializeComponent throws, BindingContext stays unset.
				CoreExceptionHandler.SentryException(ex);
			}
        }
	}
}
