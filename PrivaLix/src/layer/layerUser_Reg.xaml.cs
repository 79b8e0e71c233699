using System;
using PrivaLix.debug;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaLix.layer
	{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class layerUser_Reg : PrivaLix.helper.LayerPage
		{
		/// <summary>
		/// Registration pop-up for users without an account (CoreLayer_Manager checks User_ID == 0).
		/// Building it counts as showing it, so both last-shown times are saved here.
		/// </summary>
		public layerUser_Reg()
			{
			CoreLog.debug ("layerUser_Reg start", false);

			InitializeComponent ();

			CoreRun.Save<DateTime> ("User_Reg_Layer_Last_DateTime", CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC));
			CoreRun.Save<DateTime> ("Last_Layer_DateTime", CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC));
			}

		async void OnTapped(object sender, EventArgs e)
			{
			CoreLog.debug ("layerUser_Reg click on " + sender, false);

			if (sender == User_Reg_Click)
				{
				CoreMenu.Navigate_To ("menu_user_add");
				}

			// Every tap, including the Close label, closes the pop-up.
			await CoreViewmodel.CoreLayerNavigation_Instance.Close (this);
			}
		}
	}
