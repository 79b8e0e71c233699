using System;
using System.Linq;
using PrivaLix.config;
using PrivaLix.debug;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaLix.layer
	{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class layerLanguage_Change : PrivaLix.helper.LayerPage
		{
		/// <summary>
		/// Language chooser opened from the Language_Picker bar. It lists the display names of
		/// CoreConfig.Language_Possible, the same list the general settings page offers.
		/// </summary>
		public layerLanguage_Change()
			{
			CoreLog.debug ("layerLanguage_Change start", false);

			InitializeComponent ();

			Language_List.ItemsSource = CoreConfig.Language_Possible.Values.ToList ();
			}

		/// <summary>
		/// Sets the tapped language through the same setter the settings page binds to, then
		/// closes the layer.
		/// </summary>
		void Language_List_ItemTapped(object sender, ItemTappedEventArgs e)
			{
			CoreLog.debug ("layerLanguage_Change tapped " + e.Item, false);

			CoreViewmodel.CoreRun_Instance.App_Cache_Data_Language_Selected_Selected = (string)e.Item;

			CoreViewmodel.CoreLayerNavigation_Instance.Close (this);
			}

		void OnTapped(object sender, EventArgs e)
			{
			CoreViewmodel.CoreLayerNavigation_Instance.Close (this);
			}
		}
	}
