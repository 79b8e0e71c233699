using System;
using PrivaLix.debug;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaLix.layer
	{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class layerApp_Recommendations : PrivaLix.helper.LayerPage
		{
		/// <summary>
		/// App suggestions pop-up. Building it counts as showing it, so both last-shown times are
		/// saved here, not when it closes.
		/// </summary>
		public layerApp_Recommendations()
			{
			CoreLog.debug ("layerApp_Recommendations start", false);

			InitializeComponent ();

			CoreRun.Save<DateTime> ("App_Recommendations_Layer_Last_DateTime", CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC));
			CoreRun.Save<DateTime> ("Last_Layer_DateTime", CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC));
			}

		async void OnTapped(object sender, EventArgs e)
			{
			CoreLog.debug ("layerApp_Recommendations click on " + sender, false);

			// As with the rating pop-up, opening the list sets hide-forever.
			if (sender == App_Recommendations_Click)
				{
				CoreRun.Save<string> ("App_Recommendations_Layer_Hide_Forever", "Yes");
				CoreMenu.Navigate_To ("menu_app_recommendations");
				}

			// Every tap, including the Close label, closes the pop-up.
			await CoreViewmodel.CoreLayerNavigation_Instance.Close (this);
			}
		}
	}
