/*
 * Holds display names for languages, each written in that language, as public static string fields
 * named Lang_Name_ plus a code, along with a dictionary that maps one subset of those codes to the
 * same names. The three methods rebuild the code list by reflecting over the class's string fields
 * and cutting the prefix off each field name, so the field names themselves are the only source of
 * the codes. Two of them ask a resource manager, either the project's or the translator's global
 * one, whether each exact culture has resources, and they log every code that has none. The third
 * logs every code as dictionary-initializer text. None of them changes state, and their only
 * output is the debug log.
 */
using System.Collections.Generic;
using PrivaLix.config;
using PrivaLix.debug;
using PrivaLix.helper;
using Locale = System.Globalization.CultureInfo;

namespace PrivaLix
{
	public static class CoreLanguage
	{
		/// <summary>
		/// Every string field in this class must be named Lang_Name_ followed by a culture code.
		/// The methods below turn each string field into a code by dropping its first ten
		/// characters, so a shorter name makes Substring throw and any other name yields a wrong
		/// code.
		/// </summary>
		public static string Lang_Name_af = "Afrikaans";
		public static string Lang_Name_am = "አማርኛ"; 
		public static string Lang_Name_ar = "العربية";
		public static string Lang_Name_az = "azərbaycan dili";
		public static string Lang_Name_be = "беларуская мова";
		public static string Lang_Name_bg = "български език";
		public static string Lang_Name_bn = "বাংলা";
		public static string Lang_Name_bs = "bosanski jezik";
		public static string Lang_Name_ca = "català";
		public static string Lang_Name_cs = "čeština";
		public static string Lang_Name_da = "dansk";
		public static string Lang_Name_de = "Deutsch";
		public static string Lang_Name_el = "ελληνικά";
		public static string Lang_Name_en = "English";
		public static string Lang_Name_es = "Español";
		public static string Lang_Name_et = "eesti";
		public static string Lang_Name_eu = "euskara";
		public static string Lang_Name_fa = "فارسی";
		public static string Lang_Name_fi = "suomi";
		public static string Lang_Name_fr = "français";
		public static string Lang_Name_ga = "Gaeilge";
		public static string Lang_Name_gd = "Gàidhlig";
		public static string Lang_Name_gl = "Galego";
		public static string Lang_Name_gu = "ગુજરાતી";
		public static string Lang_Name_ha = "هَوُسَ";
		public static string Lang_Name_he = "עברית";
		public static string Lang_Name_hi = "हिन्दी, हिंदी";
		public static string Lang_Name_hr = "hrvatski jezik";
		public static string Lang_Name_hu = "magyar";
		public static string Lang_Name_hy = "Հայերեն";
		public static string Lang_Name_id = "Bahasa Indonesia";
		public static string Lang_Name_is = "Íslenska";
		public static string Lang_Name_it = "Italiano";
		public static string Lang_Name_ja = "日本語";
		public static string Lang_Name_ka = "ქართული";
		public static string Lang_Name_kk = "қазақ тілі";
		public static string Lang_Name_km = "ខ្មែរ, ខេមរភាសា";
		public static string Lang_Name_kn = "ಕನ್ನಡ";
		public static string Lang_Name_ko = "한국어";
		public static string Lang_Name_ky = "Кыргызча";
		public static string Lang_Name_lo = "ພາສາລາວ";
		public static string Lang_Name_lt = "lietuvių kalba";
		public static string Lang_Name_lv = "latviešu valoda";
		public static string Lang_Name_mk = "македонски јазик";
		public static string Lang_Name_ml = "മലയാളം";
		public static string Lang_Name_mn = "Монгол хэл";
		public static string Lang_Name_mr = "मराठी";
		public static string Lang_Name_ms = "Bahasa Melayu";
		public static string Lang_Name_mt = "Malti";
		public static string Lang_Name_my = "ဗမာစာ";
		public static string Lang_Name_ne = "नेपाली";
		public static string Lang_Name_nl = "Nederlands";
		public static string Lang_Name_no = "Norsk";
		public static string Lang_Name_pa = "ਪੰਜਾਬੀ";
		public static string Lang_Name_pl = "język polski";
		public static string Lang_Name_pt = "Português";
		public static string Lang_Name_ro = "Română";
		public static string Lang_Name_ru = "русский";
		public static string Lang_Name_si = "සිංහල";
		public static string Lang_Name_sk = "slovenčina";
		public static string Lang_Name_sl = "slovenski jezik";
		public static string Lang_Name_sq = "Shqip";
		public static string Lang_Name_sr = "српски језик";
		public static string Lang_Name_sv = "Svenska";
		public static string Lang_Name_sw = "Kiswahili";
		public static string Lang_Name_ta = "தமிழ்";
		public static string Lang_Name_te = "తెలుగు";
		public static string Lang_Name_th = "ไทย";
		public static string Lang_Name_tr = "Türkçe";
		public static string Lang_Name_uk = "Українська";
		public static string Lang_Name_ur = "اردو";
		public static string Lang_Name_vi = "Tiếng Việt";
		public static string Lang_Name_zh = "中文";
		public static string Lang_Name_zu = "isiZulu";
		/// <summary>
		/// Static initializers run in textual order, so this dictionary must stay below the
		/// Lang_Name_ fields it reads; placed above them, every value would be null. It is not a
		/// string field, so the reflection loops skip it.
		/// </summary>
		public static Dictionary<string, string> Language_Possible_EU = new Dictionary<string, string>
		{
			{ "bg", Lang_Name_bg },
			{ "es", Lang_Name_es },
			{ "cs", Lang_Name_cs },
			{ "da", Lang_Name_da },
			{ "de", Lang_Name_de },
			{ "et", Lang_Name_et },
			{ "el", Lang_Name_el },
			{ "en", Lang_Name_en },
			{ "fr", Lang_Name_fr },
			{ "ga", Lang_Name_ga },
			{ "hr", Lang_Name_hr },
			{ "it", Lang_Name_it },
			{ "lv", Lang_Name_lv },
			{ "lt", Lang_Name_lt },
			{ "hu", Lang_Name_hu },
			{ "mt", Lang_Name_mt },
			{ "nl", Lang_Name_nl },
			{ "pl", Lang_Name_pl },
			{ "pt", Lang_Name_pt },
			{ "ro", Lang_Name_ro },
			{ "sk", Lang_Name_sk },
			{ "sl", Lang_Name_sl },
			{ "fi", Lang_Name_fi },
			{ "sv", Lang_Name_sv }
		};

		public static void Get_All_Language_All_Missing()
		{
			var bf = System.Reflection.BindingFlags.Static |System.Reflection.BindingFlags.NonPublic  | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance;
			foreach (var fi in typeof(CoreLanguage).GetFields(bf))
			{
				if (fi.FieldType == typeof(string))
				{
					// Drops the ten-character prefix "Lang_Name_": Lang_Name_de gives "de", which
					// the Locale constructor then takes as a culture name.
					string language_name = fi.Name.Substring(10);
					// With tryParents false there is no fallback to parent or neutral resources,
					// so null means this exact culture has no resource set of its own. With
					// createIfNotExists true, a set that exists but is not yet cached gets loaded.
					var check = CoreConfig.ResourceManagerProject.Value.GetResourceSet(new Locale(language_name), true, false);
					if (check == null)
					{
						CoreLog.debug("Language " + language_name + " can be added to main project");
					}
				}
			}
		}
		/// <summary>
		/// Runs the same scan as Get_All_Language_All_Missing, but checks Translator.RESMRGlobal
		/// instead of the project resource manager.
		/// </summary>
		public static void Get_All_CoreLanguage_All_Missing()
		{
			var bf = System.Reflection.BindingFlags.Static |System.Reflection.BindingFlags.NonPublic  | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance;
			foreach (var fi in typeof(CoreLanguage).GetFields(bf))
			{
				if (fi.FieldType == typeof(string))
				{
					string language_name = fi.Name.Substring(10);
					var check = Translator.RESMRGlobal.Value.GetResourceSet(new Locale(language_name), true, false);
					if (check == null)
					{
						CoreLog.debug("CoreLanguage " + language_name + " can be added to main project");
					}
				}
			}
		}
		/// <summary>
		/// Builds a single string listing every code with its field, e.g. {'af',
		/// CoreLanguage.Lang_Name_af},{'am', CoreLanguage.Lang_Name_am},… in whatever order
		/// reflection returns the fields, and writes it to the debug log in one call.
		/// </summary>
		public static void Get_All_CoreLanguage_String()
		{
			var bf = System.Reflection.BindingFlags.Static |System.Reflection.BindingFlags.NonPublic  | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance;
			string view_info = "";
			foreach (var fi in typeof(CoreLanguage).GetFields(bf))
			{
				if (fi.FieldType == typeof(string))
				{
					string language_name = fi.Name.Substring(10);
					var check = Translator.RESMRGlobal.Value.GetResourceSet(new Locale(language_name), true, false);
					view_info = view_info + "{'"+language_name+"', CoreLanguage.Lang_Name_" + language_name+"},";
				}
			}
			CoreLog.debug("CoreLanguage Get_All_CoreLanguage_String " + view_info);
		}
	}
}
