using System;
using PrivaLix.debug;
using PrivaLix.manager;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaLix.layer
	{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class layerFacebook : PrivaLix.helper.LayerPage
		{
		/// <summary>
		/// Facebook pop-up. Building it counts as showing it, so both last-shown times are saved
		/// here, not when it closes.
		/// </summary>
		public layerFacebook()
			{
			CoreLog.debug ("layerFacebook start", false);

			InitializeComponent ();

			CoreRun.Save<DateTime> ("Facebook_Layer_Last_DateTime", CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC));
			CoreRun.Save<DateTime> ("Last_Layer_DateTime", CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC));
			}

		async void OnTapped(object sender, EventArgs e)
			{
			CoreLog.debug ("layerFacebook click on " + sender, false);

			// Every tap, including the Close label, closes the pop-up.
			await CoreViewmodel.CoreLayerNavigation_Instance.Close (this);

			// As with the rating pop-up, opening the page sets hide-forever.
			if (sender == Facebook_Click)
				{
				CoreRun.Save<string> ("Facebook_Layer_Hide_Forever", "Yes");
				try
					{
					await CoreLayer_Manager.Launch_Facebook ();
					}
				catch (Exception ex)
					{
					CoreExceptionHandler.SentryCoreB7Exception (ex);
					}
				}
			}
		}
	}
