/*
 * Routes every menu navigation by name. A page already built for that name is reopened from the
 * static Menu_Page_List cache. Otherwise the platform page manager gets the first chance to open
 * it, and only if it declines does the switch either build and cache a page or run a one-off
 * action such as sharing, rating, or opening a link or mail draft. Cached pages are opened through
 * CoreViewmodel.CoreNavigation_Instance, and after any non-empty request the side menu is closed.
 * Remove and Remove_Last act on that navigation instance, and all three methods report exceptions
 * through CoreExceptionHandler instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using PrivaLix.config;
using PrivaLix.db;
using PrivaLix.debug;
using PrivaLix.helper;
using PrivaLix.manager;
using PrivaLix.page;
using PrivaLix.viewmodel;
using Plugin.LocalNotification;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PrivaLix
{
	public class CoreMenu
	{
		public static async void Navigate_To(string Page_Navigation_Name)
		{
			CoreLog.debug("CoreMenu Navigate_To " + Page_Navigation_Name);
			bool open_after_switch = true;
			try
			{
				// An empty name does nothing at all, not even closing the menu.
				if (Page_Navigation_Name != "")
				{
					// Because of short-circuit evaluation, the page manager is asked only when no
					// cached page exists. When it returns true it has handled the name and the
					// switch is skipped. A name known to neither the manager nor the switch opens
					// nothing.
					if (!Menu_Page_List.ContainsKey(Page_Navigation_Name) && !Xamarin.Forms.DependencyService.Get<PrivaLix.interfaces.IPage_Manager>().Open_Project_Page(Page_Navigation_Name))
					{
						switch (Page_Navigation_Name)
						{
							// Cases that cache a page leave open_after_switch true so the page
							// opens below, while action cases set it false. menu_noads leaves it
							// true but caches nothing, so no page opens.
							case "menu_noads":
								CoreBilling.Purchase_No_Ads();
								break;
							case "menu_debug":
								Menu_Page_List.Add(Page_Navigation_Name, new pageDebug());
								break;
							case "menu_debug_cache":
								Menu_Page_List.Add(Page_Navigation_Name, new pageDebug_Cache());
								break;
							case "menu_debug_notification":
								Menu_Page_List.Add(Page_Navigation_Name, new pageDebug_Notification());
								break;
							case "menu_debug_function":
								Menu_Page_List.Add(Page_Navigation_Name, new pageDebug_Function());
								break;
							case "menu_debug_fake_login":
								CoreUserMaster.User_Login("testanmeldung","<test-password>");
								open_after_switch = false;
								break;
							case "menu_app_recommendations":
								Menu_Page_List.Add(Page_Navigation_Name, new pageApp_Recommendations());
								break;
							case "menu_user_add":
								Menu_Page_List.Add(Page_Navigation_Name, new pageUser_Add());
								break;
							case "menu_user_login":
								Menu_Page_List.Add(Page_Navigation_Name, new pageUser_Login());
								break;
							case "menu_user_forgotten_select":
								Menu_Page_List.Add(Page_Navigation_Name, new pageUser_Forgotten_Select());
								break;
							case "menu_user_forgotten_login":
								Menu_Page_List.Add(Page_Navigation_Name, new pageUserForgotten("user_login"));
								break;
							case "menu_user_forgotten_password":
								Menu_Page_List.Add(Page_Navigation_Name, new pageUserForgotten("password"));
								break;
							case "menu_user_forgotten_activate":
								Menu_Page_List.Add(Page_Navigation_Name, new pageUserForgotten("activate"));
								break;
							case "menu_user_self_edit":
								Menu_Page_List.Add(Page_Navigation_Name, new pageUserSelfEdit());
								break;
							case "settingAccount":
								Menu_Page_List.Add(Page_Navigation_Name, new pageSettingsAccount());
								break;
							case "settingAboutus":
								Menu_Page_List.Add(Page_Navigation_Name, new pageSettingsAboutUs());
								break;
							case "menu_app_rating":
								CoreStore.App_Rating();
								open_after_switch = false;
								break;
							case "menu_app_share":
								// On iOS tablets the share sheet gets a zero-size source rectangle
								// at (0, 20); everywhere else it gets an empty rectangle.
								await Share.RequestAsync(new ShareTextRequest { Text = CoreMaster.App_Share_Text(), Title = Translator.Instance["App_Name"] + " APP", PresentationSourceBounds = Device.RuntimePlatform == Device.iOS && Device.Idiom == TargetIdiom.Tablet ? new System.Drawing.Rectangle(0, 20, 0, 0) : System.Drawing.Rectangle.Empty });
								open_after_switch = false;
								break;
							case "menu_website":
								await Launcher.OpenAsync(CoreConfig.Project_Url);
								open_after_switch = false;
								break;
							case "menu_facebook":
								CoreLayer_Manager.Launch_Facebook();
								open_after_switch = false;
								break;
							case "menu_contact":
								string mailto = string.Empty;
								// The subject carries the stored device ID and the app version,
								// e.g. "<App_Name> APP (42) V1.2". The iOS branch then appends "
								// iPhone", strips every character above \xFF from the subject and
								// the address, and URL-encodes the subject. The Android branch
								// appends " Android" and passes both unencoded.
								string subject = Translator.Instance["App_Name"] + " APP ("+CoreRun.Get<int>("Mobile_Device_ID").ToString()+")";
								subject = subject + " V" + AppInfo.VersionString;
								if (Device.RuntimePlatform == Device.iOS)
								{
									subject = System.Text.RegularExpressions.Regex.Replace(subject + " iPhone", "[^\x00-\xFF]", string.Empty);
									
									string project_contact = System.Text.RegularExpressions.Regex.Replace(CoreConfig.Project_Contact_Mail, "[^\x00-\xFF]", string.Empty);
									mailto = "mailto:" + project_contact + "?subject=" + System.Net.WebUtility.UrlEncode(subject);
								}
								else
								{
									mailto = "mailto:" + CoreConfig.Project_Contact_Mail + "?subject=" + subject + " Android";
								}
								await Launcher.OpenAsync(mailto);
								open_after_switch = false;
								break;
							case "menu_impress":
								await Launcher.OpenAsync(CoreConfig.Project_Impress_Url);
								open_after_switch = false;
								break;
						}

					}
					// This covers both newly built and previously cached pages, so a name keeps
					// reopening the same page instance for as long as it stays in the cache.
					if (open_after_switch && Menu_Page_List.ContainsKey(Page_Navigation_Name))
					{
						CoreViewmodel.CoreNavigation_Instance.Open_Page(Menu_Page_List[Page_Navigation_Name]);
					}
					CoreMenu.Hide_Menu();
				}
			}
			catch (Exception ex)
			{
				CoreExceptionHandler.SentryCoreB7Exception(ex);
			}
		}
		public static async void Remove(string Page_Name)
		{
			CoreLog.debug("CoreMenu Remove " + Page_Name);
			try
			{
				// Only pages held in Navigate_To's cache can be removed this way. The cache entry
				// itself stays, so a later Navigate_To reuses the same instance.
				if (Menu_Page_List.ContainsKey(Page_Name))
				{
					CoreViewmodel.CoreNavigation_Instance.Remove_Page(Menu_Page_List[Page_Name]);
				}
			}
			catch (Exception ex)
			{
				CoreExceptionHandler.SentryCoreB7Exception(ex);
			}
		}
		public static async void Remove_Last()
		{
			CoreLog.debug("CoreMenu Remove_Last");
			try
			{
				CoreViewmodel.CoreNavigation_Instance.Remove_Last();
			}
			catch (Exception ex)
			{
				CoreExceptionHandler.SentryCoreB7Exception(ex);
			}
		}
		public static void Hide_Menu()
		{
			CoreLog.debug("CoreMenu Hide_Menu MainPage type");
			// Only a MasterDetailPage has a side menu to close; with any other main page this does
			// nothing.
			if (Application.Current.MainPage is MasterDetailPage)
			{
				if (((MasterDetailPage)Application.Current.MainPage).IsPresented)
				{
					Task.Delay(2);
					((MasterDetailPage)Application.Current.MainPage).IsPresented = false;
				}
			}

		}

		/// <summary>
		/// Menu entries whose Id values are passed to Navigate_To as navigation names.
		/// </summary>
		public static List<Menu_Item> Debug_Menu_List = new List<Menu_Item>{
			new Menu_Item{Id = "menu_debug",Icon = "fas-box-open",Text_Color = "#22b8cf",Title="Debug"},
			new Menu_Item{Id = "menu_debug_cache",Icon = "fas-book",Text_Color = "#026873",Title="Debug cache"},
			new Menu_Item{Id = "menu_debug_notification",Icon = "fas-bell",Text_Color = "#BF7C2A",Title="Debug notification"},
			new Menu_Item{Id = "menu_debug_function",Icon = "fas-rocket",Text_Color = "#474073",Title="Debug function"},
			new Menu_Item{Id = "menu_screenshot_make",Icon = "fas-camera",Text_Color = "#8C162C",Title="Screenshot"},
			new Menu_Item{Id = "menu_debug_fake_login",Icon = "fas-user-secret",Text_Color = "#038C4C",Title="Fake Login"},
		};

		/// <summary>
		/// Shared cache of built pages keyed by navigation name. Navigate_To is the only code in
		/// this class that fills it, and nothing in this class clears it.
		/// </summary>
		public static Dictionary<string, ContentPage> Menu_Page_List = new Dictionary<string, ContentPage>();

	}
}
