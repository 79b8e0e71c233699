/*
 * Shows a prompt to rate the app. The constructor picks an iOS store logo, shows the app icon or
 * hides it when none is set, and stores UTC times for when this prompt and any layer were last
 * shown. Tapping either rating control or the "has done" control saves a hide-forever flag. The
 * rating controls also open the store rating. Any tap closes the layer.
 */
using System;
using System.Reflection;
using PrivaLix.config;
using PrivaLix.debug;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaLix.layer
	{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class layerApp_Rating : PrivaLix.helper.LayerPage
		{
		public layerApp_Rating()
			{
			CoreLog.debug ("layerApp_Rating start", false);

			InitializeComponent ();

			// On other systems the logo keeps whatever source the XAML gives it.
			if(CoreConfig.Operation_System.Equals(CoreDevice.iOS))
				APP_Rating_Logo_Click.Source = ImageSource.FromResource ("PrivaLix.images.apple_store_logo.png", typeof(PrivaLix.helper.ImageResourceExtension).GetTypeInfo().Assembly);

			if (CoreConfig.App_Icon != "")
				App_Icon_Image.Source = CoreConfig.App_Icon;
			else
				App_Icon_Image.IsVisible = false;

			CoreRun.Save<DateTime> ("App_Rating_Layer_Last_DateTime", CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC));
			CoreRun.Save<DateTime> ("Last_Layer_DateTime", CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC));
			}

		void OnTapped(object sender, EventArgs e)
			{
			CoreLog.debug ("layerApp_Rating click on " + sender, false);
	
			if (sender == APP_Rating_Click || sender == APP_Rating_Logo_Click) {
				CoreRun.Save<string> ("App_Rating_Layer_Hide_Forever", "Yes");
				CoreStore.App_Rating ();
				} 
			else if (sender == APP_Rating_Has_Done) {
				CoreRun.Save<string> ("App_Rating_Layer_Hide_Forever", "Yes");
				}

			// Reached for every sender, so a tap on any other wired control simply dismisses the
			// prompt without setting the flag.
			CoreViewmodel.CoreLayerNavigation_Instance.Close (this);
			}
		}
	}
