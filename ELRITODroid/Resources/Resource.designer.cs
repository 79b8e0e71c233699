#pragma warning disable 1591
// Resource ids of the Android head, in the form Xamarin.Android generates them. The ids come from
// aapt (Debian's aapt with android-framework-res), run on Properties/AndroidManifest.xml and
// Resources/ with file names lower-cased as Xamarin.Android does:
//   aapt package -f -m -J OUT -M Properties/AndroidManifest.xml -S RES_LOWERCASED -I /usr/share/android-framework-res/framework-res.apk

namespace ELRITO.Droid
{
	public partial class Resource
	{
		static Resource()
		{
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}

		public partial class Drawable
		{
			// aapt resource value: 0x7F020000
			public const int elvedor_launcher_icon = 2130837504;

			// aapt resource value: 0x7F020001
			public const int icoArrowDown = 2130837505;

			// aapt resource value: 0x7F020002
			public const int language_globel = 2130837506;

			// aapt resource value: 0x7F020003
			public const int notification_icon = 2130837507;

			private Drawable()
			{
			}
		}

		public partial class Layout
		{
			// aapt resource value: 0x7F040000
			public const int Tabs = 2130968576;

			// aapt resource value: 0x7F040001
			public const int Toolbar = 2130968577;

			private Layout()
			{
			}
		}

		public partial class Mipmap
		{
			// aapt resource value: 0x7F030000
			public const int elvedor_launcher = 2130903040;

			private Mipmap()
			{
			}
		}

		public partial class Style
		{
			// aapt resource value: 0x7F050000
			public const int MainTheme = 2131034112;

			private Style()
			{
			}
		}
	}
}
#pragma warning restore 1591
