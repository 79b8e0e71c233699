using Android.Gms.Common;
using Huawei.Hms.Api;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace PrivaLix
{
    public static class CoreStore
    {
        public async static Task App_Rating()
        {
            await Platform_App_Rating();
        }

        /// <summary>
        /// Google Play is used when Play Services are available. Otherwise AppGallery is used, only
        /// when a store name is configured and HMS is available. With neither, nothing opens. The
        /// selected language is appended as the hl parameter for Google Play and the l parameter
        /// for AppGallery.
        /// </summary>
        private async static Task Platform_App_Rating()
        {
            string Link = "";

            var ret = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(Xamarin.Essentials.Platform.AppContext);
            System.Diagnostics.Debug.WriteLine("IsGooglePlayServicesAvailable " + ret);
            if (ret == ConnectionResult.Success)
            {
                System.Diagnostics.Debug.WriteLine("Yeah google");
                Link = "https://play.google.com/store/apps/details?id=" + PrivaLix.config.CoreConfig.Play_Store_Name + "&hl=" + CoreRun.Get<string>("Language_Selected");
            }

            if (string.IsNullOrWhiteSpace(Link) &&
                !string.IsNullOrWhiteSpace(PrivaLix.config.CoreConfig.AppGallary_Store_Name) &&
                !string.IsNullOrEmpty(PrivaLix.config.CoreConfig.AppGallary_Store_Name) &&
                HuaweiApiAvailability.Instance.IsHuaweiMobileServicesAvailable(Xamarin.Essentials.Platform.AppContext) == ConnectionResult.Success)
            {
                Link = "https://appgallery.huawei.com/#/app/C" + PrivaLix.config.CoreConfig.AppGallary_Store_Name + "?l=" + CoreRun.Get<string>("Language_Selected");
            }

            if (string.IsNullOrWhiteSpace(Link))
            {
                System.Diagnostics.Debug.WriteLine("nothing to open");
                return;
            }

            await Launcher.OpenAsync(Link);
        }
    }
}
