/*
 * Fills the shared PrivaLix configuration with this app's values in one pass: the platform,
 * service identifiers and URLs, supported languages, cached setting defaults, the resource
 * manager, database tables, sync lists, ad units, notification settings and billing IDs.
 * OverwriteMaster returns nothing and only writes static members of other classes, so these values
 * are in place only after its first call. The Config_Is_Overwriten flag turns every later call
 * into a no-op.
 */
namespace ELRITO {
	public class Config {
		/// <summary>
		/// Operation_System defaults to 0. A value equal to CoreDevice.Missing asks for detection
		/// from the running platform, and any other value is stored as given.
		/// </summary>
		public static void OverwriteMaster(int Operation_System = 0){
			PrivaLix.debug.CoreLog.debug("Config Overwrite Master Config_Is_Overwriten " + PrivaLix.config.CoreConfig.Config_Is_Overwriten.ToString());
			if(!PrivaLix.config.CoreConfig.Config_Is_Overwriten){
				// The flag is set before any value is written, so a second call, even one with a
				// different Operation_System, changes nothing.
				PrivaLix.config.CoreConfig.Config_Is_Overwriten = true;

				// Only the RuntimePlatform strings "Android" and "iOS" are mapped. On any other
				// platform, Operation_System keeps whatever value it held before this call.
				if(Operation_System == PrivaLix.CoreDevice.Missing){
					if(Xamarin.Forms.Device.RuntimePlatform == "Android"){
						PrivaLix.config.CoreConfig.Operation_System = PrivaLix.CoreDevice.Android;
					}
					if(Xamarin.Forms.Device.RuntimePlatform == "iOS"){
						PrivaLix.config.CoreConfig.Operation_System = PrivaLix.CoreDevice.iOS;
					}
				} else {
					PrivaLix.config.CoreConfig.Operation_System = Operation_System;
				}
				PrivaLix.debug.CoreLog.debug("Operation_System " + PrivaLix.config.CoreConfig.Operation_System.ToString());


				// App Custom
				PrivaLix.config.CoreConfig.APP_Version = 1055;
				PrivaLix.config.CoreConfig.Sentry_DSN = "YOUR_SENTRY_DSN";
				PrivaLix.config.CoreConfig.Play_Store_Name = "YOUR_PLAY_STORE_PACKAGE";
				PrivaLix.config.CoreConfig.APP_Store_Name = "YOUR_APP_STORE_ID";
				PrivaLix.config.CoreConfig.App_Icon = "elvedor_launcher_icon.png";
				PrivaLix.config.CoreConfig.Facebook_ID = "YOUR_FACEBOOK_APP_ID";
				PrivaLix.config.CoreConfig.Facebook_Page_Url = "https://www.facebook.com/bodytrackpage/";
				PrivaLix.config.CoreConfig.Project_Url = "https://www.bodytrack.example/";
				PrivaLix.config.CoreConfig.Project_Contact_Mail = "app@bodytrack.example";
				PrivaLix.config.CoreConfig.Project_Impress_Url = "https://www.bodytrack.example/de/contact.html";
				// An ELRITO_API_URL variable in the process environment overrides the built-in
				// endpoint, and the ?? operator falls back only when that variable is unset.
				PrivaLix.config.CoreConfig.API_URL = System.Environment.GetEnvironmentVariable("ELRITO_API_URL") ?? "https://api.bodytrack.example/1.0/";
				PrivaLix.config.CoreConfig.API_URL_Hash = "YOUR_API_URL_HASH";
				// The fallback "en" is among the keys of Language_Possible.
				PrivaLix.config.CoreConfig.Language_Fallback = "en";
				// Maps two-letter ISO 639-1 codes to display names held in CoreLanguage. A
				// collection initializer calls Add for each pair, so listing a code twice throws
				// ArgumentException when this method runs.
				PrivaLix.config.CoreConfig.Language_Possible = new System.Collections.Generic.Dictionary<string, string>(){
					{"af", PrivaLix.CoreLanguage.Lang_Name_af},
					{"am", PrivaLix.CoreLanguage.Lang_Name_am},
					{"ar", PrivaLix.CoreLanguage.Lang_Name_ar},
					{"az", PrivaLix.CoreLanguage.Lang_Name_az},
					{"be", PrivaLix.CoreLanguage.Lang_Name_be},
					{"bg", PrivaLix.CoreLanguage.Lang_Name_bg},
					{"bn", PrivaLix.CoreLanguage.Lang_Name_bn},
					{"bs", PrivaLix.CoreLanguage.Lang_Name_bs},
					{"ca", PrivaLix.CoreLanguage.Lang_Name_ca},
					{"cs", PrivaLix.CoreLanguage.Lang_Name_cs},
					{"da", PrivaLix.CoreLanguage.Lang_Name_da},
					{"de", PrivaLix.CoreLanguage.Lang_Name_de},
					{"el", PrivaLix.CoreLanguage.Lang_Name_el},
					{"en", PrivaLix.CoreLanguage.Lang_Name_en},
					{"es", PrivaLix.CoreLanguage.Lang_Name_es},
					{"et", PrivaLix.CoreLanguage.Lang_Name_et},
					{"eu", PrivaLix.CoreLanguage.Lang_Name_eu},
					{"fa", PrivaLix.CoreLanguage.Lang_Name_fa},
					{"fi", PrivaLix.CoreLanguage.Lang_Name_fi},
					{"fr", PrivaLix.CoreLanguage.Lang_Name_fr},
					{"ga", PrivaLix.CoreLanguage.Lang_Name_ga},
					{"gd", PrivaLix.CoreLanguage.Lang_Name_gd},
					{"gl", PrivaLix.CoreLanguage.Lang_Name_gl},
					{"gu", PrivaLix.CoreLanguage.Lang_Name_gu},
					{"ha", PrivaLix.CoreLanguage.Lang_Name_ha},
					{"hi", PrivaLix.CoreLanguage.Lang_Name_hi},
					{"hr", PrivaLix.CoreLanguage.Lang_Name_hr},
					{"hu", PrivaLix.CoreLanguage.Lang_Name_hu},
					{"hy", PrivaLix.CoreLanguage.Lang_Name_hy},
					{"id", PrivaLix.CoreLanguage.Lang_Name_id},
					{"is", PrivaLix.CoreLanguage.Lang_Name_is},
					{"it", PrivaLix.CoreLanguage.Lang_Name_it},
					{"ja", PrivaLix.CoreLanguage.Lang_Name_ja},
					{"ka", PrivaLix.CoreLanguage.Lang_Name_ka},
					{"kk", PrivaLix.CoreLanguage.Lang_Name_kk},
					{"km", PrivaLix.CoreLanguage.Lang_Name_km},
					{"kn", PrivaLix.CoreLanguage.Lang_Name_kn},
					{"ko", PrivaLix.CoreLanguage.Lang_Name_ko},
					{"ky", PrivaLix.CoreLanguage.Lang_Name_ky},
					{"lo", PrivaLix.CoreLanguage.Lang_Name_lo},
					{"lt", PrivaLix.CoreLanguage.Lang_Name_lt},
					{"lv", PrivaLix.CoreLanguage.Lang_Name_lv},
					{"mk", PrivaLix.CoreLanguage.Lang_Name_mk},
					{"ml", PrivaLix.CoreLanguage.Lang_Name_ml},
					{"mn", PrivaLix.CoreLanguage.Lang_Name_mn},
					{"mr", PrivaLix.CoreLanguage.Lang_Name_mr},
					{"ms", PrivaLix.CoreLanguage.Lang_Name_ms},
					{"mt", PrivaLix.CoreLanguage.Lang_Name_mt},
					{"my", PrivaLix.CoreLanguage.Lang_Name_my},
					{"ne", PrivaLix.CoreLanguage.Lang_Name_ne},
					{"nl", PrivaLix.CoreLanguage.Lang_Name_nl},
					{"no", PrivaLix.CoreLanguage.Lang_Name_no},
					{"pa", PrivaLix.CoreLanguage.Lang_Name_pa},
					{"pl", PrivaLix.CoreLanguage.Lang_Name_pl},
					{"pt", PrivaLix.CoreLanguage.Lang_Name_pt},
					{"ro", PrivaLix.CoreLanguage.Lang_Name_ro},
					{"ru", PrivaLix.CoreLanguage.Lang_Name_ru},
					{"si", PrivaLix.CoreLanguage.Lang_Name_si},
					{"sk", PrivaLix.CoreLanguage.Lang_Name_sk},
					{"sl", PrivaLix.CoreLanguage.Lang_Name_sl},
					{"sq", PrivaLix.CoreLanguage.Lang_Name_sq},
					{"sr", PrivaLix.CoreLanguage.Lang_Name_sr},
					{"sv", PrivaLix.CoreLanguage.Lang_Name_sv},
					{"sw", PrivaLix.CoreLanguage.Lang_Name_sw},
					{"ta", PrivaLix.CoreLanguage.Lang_Name_ta},
					{"te", PrivaLix.CoreLanguage.Lang_Name_te},
					{"th", PrivaLix.CoreLanguage.Lang_Name_th},
					{"tr", PrivaLix.CoreLanguage.Lang_Name_tr},
					{"uk", PrivaLix.CoreLanguage.Lang_Name_uk},
					{"ur", PrivaLix.CoreLanguage.Lang_Name_ur},
					{"vi", PrivaLix.CoreLanguage.Lang_Name_vi},
					{"zh", PrivaLix.CoreLanguage.Lang_Name_zh},
					{"zu", PrivaLix.CoreLanguage.Lang_Name_zu},
				};
				
				// Cache_Version_Now and App_Cache_Default describe the settings cache. The
				// dictionary holds 17 keys whose values (bool, int, string, DateTime) are boxed as
				// object.
				PrivaLix.config.CoreConfig.Cache_Version_Now = 13;
				// Two defaults are computed at call time rather than fixed. Language_Selected
				// takes the current culture's two-letter code (for example "de" under de-DE), and
				// Layer_Height_Check_Last_DateTime takes the current UTC time, so both reflect the
				// moment of the first call.
				PrivaLix.config.CoreConfig.App_Cache_Default = new System.Collections.Generic.Dictionary<string, System.Object>(){
					{"Ads_Allowed_Show",  true},
					{"First_Setup_Finish", false},
					{"Notification_Show_General", true},
					{"Mobile_Device_ID", 0},
					{"Mobile_Device_Language", "EN"},
					{"Mobile_Device_Allowed_Commercial", true},
					{"Notification_Silence", false},
					{"Notification_Vibrate", true},
					{"Notification_LED", true},
					{"Language_Selected", System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName},
					{"WeightStatsSelectedField", "UserWeightInKG"},
					{"WeightStatsSelectedRange", "4W"},
					{"Notification_Weigh", true},
					{"Notification_Interval_Weigh", "1D"},
					{"Notification_Hour_Weigh", "10:00"},
					{"Layer_Height_Check_Last_DateTime", System.DateTime.UtcNow},
					{"Person_Show_Target_Weight", false}
				};
				// Load Project Ressource File
				PrivaLix.config.CoreConfig.Project_Assembly = System.Reflection.Assembly.GetExecutingAssembly();
				// The Lazy delays building the ResourceManager until Value is first read, and the
				// lambda reads Project_Assembly at that moment, so the assembly assigned just
				// above must still be set then. The base name has to match the embedded resource's
				// manifest name, or lookups throw MissingManifestResourceException.
				PrivaLix.config.CoreConfig.ResourceManagerProject =
					new System.Lazy<System.Resources.ResourceManager>
					(() => new System.Resources.ResourceManager("ELRITO.Resources.AppResources", PrivaLix.config.CoreConfig.Project_Assembly));
				
				// DB
				PrivaLix.CoreDB.DB_Connection_Run_In_Task = true;
				PrivaLix.CoreDB.DB_Name = "gewicht.db3";
				PrivaLix.CoreDB.DB_Version_Now = 21;
				// Maps table names to the ELRITO.ic_db types registered for them. The same two
				// names appear in Table_List_Sync_Possible below.
				PrivaLix.CoreDB.App_Databases = new System.Collections.Generic.Dictionary<string, System.Type>(){
					{"weight_history",typeof(ELRITO.ic_db.table_weight_history)},
					{"person_list",typeof(ELRITO.ic_db.table_person_list)}
				};
				// No table is listed as prefilled; the list is empty but not null.
				PrivaLix.CoreDB.App_Databases_Prefilled = new System.Collections.Generic.List<string>(){};

				// User
				PrivaLix.config.CoreUserConfig.User_Condition_Url = "https://www.bodytrack.example/de/privacy.html";
				PrivaLix.config.CoreUserConfig.User_Newsletter_Show = true;
				// Lists 12 of the 17 App_Cache_Default keys, each with the type of its default
				// value. Mobile_Device_ID, Mobile_Device_Language, Language_Selected,
				// Layer_Height_Check_Last_DateTime and Person_Show_Target_Weight are left out. A
				// key added here should carry the same type as its default.
				PrivaLix.config.CoreUserConfig.User_App_Cache_Sync_Possible = new System.Collections.Generic.Dictionary<string, System.Type>(){
					{"Ads_Allowed_Show", typeof(bool)},
					{"First_Setup_Finish", typeof(bool)},
					{"Notification_Show_General", typeof(bool)},
					{"Mobile_Device_Allowed_Commercial", typeof(bool)},
					{"Notification_Silence", typeof(bool)},
					{"Notification_Vibrate", typeof(bool)},
					{"Notification_LED", typeof(bool)},
					{"WeightStatsSelectedField", typeof(string)},
					{"WeightStatsSelectedRange", typeof(string)},
					{"Notification_Weigh", typeof(bool)},
					{"Notification_Interval_Weigh", typeof(string)},
					{"Notification_Hour_Weigh", typeof(string)}
				};
				// Names the same two tables that App_Databases registers.
				PrivaLix.config.CoreUserConfig.Table_List_Sync_Possible = new System.Collections.Generic.List<string>(){"person_list", "weight_history"};

				// Ad
				PrivaLix.config.CoreConfig.Admob_Banner_AdUnitId_Android = "YOUR_ADMOB_BANNER_AD_UNIT_ID_ANDROID";
				PrivaLix.config.CoreConfig.Admob_Interstitial_AdUnitId_Android = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID_ANDROID";
				
				PrivaLix.config.CoreConfig.Admob_Banner_AdUnitId_iOS = "YOUR_ADMOB_BANNER_AD_UNIT_ID_IOS";
				PrivaLix.config.CoreConfig.Admob_Interstitial_AdUnitId_iOS = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID_IOS";

				// Push
				PrivaLix.config.CorePushConfig.App_Notification_List_Version_Now = 1;
				PrivaLix.config.CorePushConfig.Notification_Icon = "notification_icon";
				// ToArgb packs alpha, red, green and blue into one int. LightGreen is 255, 144,
				// 238, 144, which is 0xFF90EE90 and reads as -7278960 as a signed int.
				PrivaLix.config.CorePushConfig.Notification_Color = System.Drawing.Color.LightGreen.ToArgb();
				PrivaLix.config.CorePushConfig.Notification_LED_Color = System.Drawing.Color.LightGreen.ToArgb();
				// "Weigh" is the only notification type. It also appears in the interval list, and
				// the prefilled list stays empty.
				PrivaLix.config.CorePushConfig.Notification_Type_Possible_List = new System.Collections.Generic.List<string>(){
					"Weigh"
				};
				PrivaLix.config.CorePushConfig.Notification_Type_Prefilled_List = new System.Collections.Generic.List<string>(){
				};
				PrivaLix.config.CorePushConfig.Notification_Type_With_Interval_List = new System.Collections.Generic.List<string>(){
					"Weigh"
				};
				
				// Release

				PrivaLix.config.CoreConfig.Project = "ELVEDOR";
				PrivaLix.config.CoreConfig.Release_App_Hash = "YOUR_RELEASE_APP_HASH";


				// No Ads Bill ID
				PrivaLix.config.CoreBillingConfig.No_Ads_Billing_ID_List = new System.Collections.Generic.List<string>(){"YOUR_PLAY_STORE_PACKAGE.noads1", "noads1"};
			}
		}
	}
}
