using System;
using PrivaLix.debug;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaLix.layer
	{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class layerNeed_To_User_Reg : PrivaLix.helper.LayerPage
		{
		/// <summary>
		/// Shown on request (CoreLayer_Manager.Show_Need_To_User_Reg) when a function needs an
		/// account; it is not date-driven, so no timestamps are saved.
		/// </summary>
		public layerNeed_To_User_Reg()
			{
			CoreLog.debug ("layerNeed_To_User_Reg start", false);

			InitializeComponent ();
			}

		async void OnTapped(object sender, EventArgs e)
			{
			CoreLog.debug ("layerNeed_To_User_Reg click on " + sender, false);

			if (sender == User_Reg_Click)
				{
				CoreMenu.Navigate_To ("menu_user_add");
				}
			else if (sender == User_Login_Click)
				{
				CoreMenu.Navigate_To ("menu_user_login");
				}

			await CoreViewmodel.CoreLayerNavigation_Instance.Close (this);
			}
		}
	}
