/*
 * Static app-level helpers: share text and store links built from CoreConfig values and the stored
 * language, a hidden tap counter that opens the debug page, a short random alphanumeric string, a
 * list of loaded PrivaLix assemblies, and the work run when the main page starts. The only state
 * the methods share is the tap counter, and no call order between them is needed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using PrivaLix.config;
using PrivaLix.debug;
using PrivaLix.helper;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PrivaLix
{
	public class CoreMaster
	{
		/// <summary>
		/// Counts calls to Show_Debug_Info for the life of the process; nothing in this class
		/// resets it.
		/// </summary>
		static int Debug_Tapped_Count = 0;
		public static bool Debug_Open = false;
		const string AllowableCharacters = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
		public static string App_Share_Text()
		{
			string return_value = "";
			// The website link takes priority. Store links are used only when both store names are
			// set; otherwise the result is an empty string.
			if (CoreConfig.APP_Website_Download_Url != "")
			{
				return_value = string.Format(Translator.Instance["App_Share_With_Website"],CoreConfig.APP_Website_Download_Url);
			}
			else if (CoreConfig.Play_Store_Name != "" && CoreConfig.APP_Store_Name != "")
			{
				return_value = string.Format( Translator.Instance["App_Share_With_Store"], Play_Store_Url(), APP_Store_Url());
			}
			return return_value;
		}
		public static void InitCalendarCrashFix()
		{
			string lang_current = System.Globalization.CultureInfo.CurrentCulture.ToString();
			if (lang_current == "ar-SA")
			{
				System.Globalization.UmAlQuraCalendar crashfix_ar_SA = new System.Globalization.UmAlQuraCalendar();
			}
			if (lang_current == "th-TH")
			{
				System.Globalization.ThaiBuddhistCalendar crashfix_th_TH = new System.Globalization.ThaiBuddhistCalendar();
			}
		}
		public static string Play_Store_Url()
		{
			return"https://play.google.com/store/apps/details?id=" + CoreConfig.Play_Store_Name + "&hl=" + CoreRun.Get<string>("Language_Selected");
		}
		public static string Appgallary_Store_Url()
		{
			return"https://appgallery.huawei.com/#/app/C101927791" + CoreConfig.Play_Store_Name + "&hl=" + CoreRun.Get<string>("Language_Selected");
		}
		public static string APP_Store_Url()
		{
			return "https://apps.apple.com/app/id" + CoreConfig.APP_Store_Name + "?l=" + CoreRun.Get<string>("Language_Selected");
		}
		public static bool Show_Debug_Info()
		{
			Debug_Tapped_Count++;
			// Greater than ten means the 11th call and every call after it navigate to the debug
			// page, posted to the main thread because navigation changes the UI.
			if (Debug_Tapped_Count > 10)
			{
				MainThread.BeginInvokeOnMainThread(()=> {
					CoreMenu.Navigate_To("menu_debug");
				});
			}
			return true;
		}
		public static Dictionary<string, string> GetB7Assembly()
		{
			var results = new Dictionary<string, string>();
			var assemblies = System.Threading.Thread.GetDomain().GetAssemblies();
			for (var i = 0; i < assemblies.Length; i++)
			{
				if (assemblies[i].GetName().Name.EndsWith("PrivaLix"))
				{
					results.Add(assemblies[i].GetName().Name, assemblies[i].GetName().Version.ToString());
				}
			}
			return results;
		}
		public static string SyncHash()
		{
			byte[] data = new byte[6];
			using (RandomNumberGenerator gen = RandomNumberGenerator.Create())
			{
				gen.GetBytes (data);
			}
			// Each random byte picks a character by taking it modulo 62, e.g. byte 200 gives index
			// 14, which is 'o'. The result is therefore always six letters or digits.
			return new string(data.Select (x => AllowableCharacters [x % AllowableCharacters.Length]).ToArray());
		}

		public static void MainPageStarted()
		{
			try
			{
				Task.Run(async () => {
					// The task is not awaited, so the stored dialog below is shown without waiting
					// for it. The timestamp is saved before Check_No_Ads, so the 30-day gate moves
					// forward even if that call fails.
					if (!CoreRun.Get<bool>("Ads_Allowed_Show") && CoreClock.checkDaysDiffs(CoreRun.Get<DateTime>("Ads_Allowed_Show_Last_DateTime"), CoreClock.Clock_Format_UTC, 30))
					{
						CoreRun.Save<DateTime>("Ads_Allowed_Show_Last_DateTime", CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC));
						CoreBilling.Check_No_Ads();
					}
				});
				CoreAlert.Show_Stored_Dialog();
			}
			catch (Exception ex)
			{
				CoreExceptionHandler.SentryCoreB7Exception(ex);
			}
		}
	}
}
