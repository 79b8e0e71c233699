/*
 * Holds one ad copied from an ad_list database row. It also supplies a tap handler that opens the
 * ad's link.
 */
using System;
using PrivaLix.db;
using Xamarin.Forms;
using Xamarin.Essentials;
using PrivaLix.debug;

namespace PrivaLix.viewmodel
{
    public class viewmodelAd
    {
        public int App_Ads_ID { get; set; }
        public string App_Ads_Type { get; set; }
        public string App_Ads_Textlink { get; set; }
        public string App_Ads_Banner_URL { get; set; }
        public string App_Ads_URL { get; set; }
        /// <summary>
        /// Each read builds a new recognizer. A tap opens App_Ads_URL with L_S set to the selected
        /// language in upper case, so a stored de gives ?L_S=DE. Language_Selected must be non-null
        /// at tap time. The launch is not awaited.
        /// </summary>
        public TapGestureRecognizer App_Ads_Click
		{
			get
			{
                var App_Ads_TapGestureRecognizer = new TapGestureRecognizer();
                App_Ads_TapGestureRecognizer.Tapped += (sender, e) =>
                {
                    Launcher.OpenAsync($"{App_Ads_URL}?L_S={CoreRun.Get<string>("Language_Selected").ToUpper()}");
                };
                return App_Ads_TapGestureRecognizer;
            }
        }

		public DateTime App_Ads_Get_DateTime { get; set; }


        /// <summary>
        /// Copies the row's six values one to one, overwriting any earlier values.
        /// </summary>
        public void Create(table_ad_list Table_Ad_List_In)
        {
            App_Ads_ID = Table_Ad_List_In.Ad_List_ID;
            App_Ads_Type = Table_Ad_List_In.Ad_List_Type;
            App_Ads_Textlink = Table_Ad_List_In.Ad_List_Textlink;
            App_Ads_Banner_URL = Table_Ad_List_In.Ad_List_Banner_URL;
            App_Ads_URL = Table_Ad_List_In.Ad_List_URL; ;
            App_Ads_Get_DateTime = Table_Ad_List_In.Ad_List_Get_DateTime;
        }
    }


}
