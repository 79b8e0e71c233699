using System;
using PrivaLix.debug;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaLix.layer
	{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class layerNo_Ads : PrivaLix.helper.LayerPage
		{
		/// <summary>
		/// Remove-ads pop-up. Building it counts as showing it, so both last-shown times are saved
		/// here, not when it closes.
		/// </summary>
		public layerNo_Ads()
			{
			CoreLog.debug ("layerNo_Ads start", false);

			InitializeComponent ();

			CoreRun.Save<DateTime> ("No_Ads_Layer_Last_DateTime", CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC));
			CoreRun.Save<DateTime> ("Last_Layer_DateTime", CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC));
			}

		async void OnTapped(object sender, EventArgs e)
			{
			CoreLog.debug ("layerNo_Ads click on " + sender, false);

			// Closed first, so the store dialog is not covered by the pop-up.
			await CoreViewmodel.CoreLayerNavigation_Instance.Close (this);

			// The same purchase as the menu entry; only a finished or restored purchase hides the
			// pop-up for good, a cancelled one lets it return later.
			if (sender == No_Ads_Click && await CoreBilling.Purchase_No_Ads ())
				{
				CoreRun.Save<string> ("No_Ads_Layer_Hide_Forever", "Yes");
				}
			}
		}
	}
