/*
 * Saves the current UTC time under a fixed key when the layer page is built, and on a tap closes
 * the page, first going to "menu_person" if Layer_Hight_Check_Click was tapped.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PrivaLix;
using PrivaLix.helper;


namespace ELRITO.ic_layer
{
    public partial class layerHeight_Check : LayerPage
    {
		public layerHeight_Check ()
		{
			InitializeComponent ();
            CoreRun.Save<DateTime>("Layer_Height_Check_Last_DateTime", DateTime.UtcNow);
        }

        void OnTapped(object sender, EventArgs e)
        {
            if (sender == Layer_Hight_Check_Click)
            {
                CoreMenu.Navigate_To("menu_person");
            }
            // The close runs for every sender; only the navigation depends on which element was
            // tapped.
            CoreViewmodel.CoreLayerNavigation_Instance.Close(this);
        }
    }
}
