/*
 * Renders the shared AdBanner view on Android as a Google Mobile Ads banner. The ExportRenderer
 * attribute below registers the renderer, and Xamarin.Forms creates one for each AdBanner. When
 * the renderer is first attached, OnElementChanged builds a native AdView, sizes it from the
 * element's Size, gives it the Android banner ad unit from CoreConfig, starts an ad load and makes
 * it the native control.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using PrivaLix.Platform.Droid;
using static PrivaLix.Platform.Droid.AdmobBanner;
using Android.Gms.Ads;
using PrivaLix.helper;
using PrivaLix.config;

[assembly: ExportRenderer(typeof(PrivaLix.helper.AdBanner), typeof(PrivaLix.Platform.Droid.AdmobBanner))]
namespace PrivaLix.Platform.Droid
{
    class AdmobBanner : ViewRenderer
    {
        Android.Content.Context context;

        public AdmobBanner(Android.Content.Context _context) : base(_context)
        {
            context = _context;
        }

        /// <summary>
        /// Acts only when OldElement is null. Later element swaps or detaching leave the existing
        /// native control as it is, and no second AdView is made.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<View> e)
        {
            base.OnElementChanged(e);

            if (e.OldElement == null)
            {
                Android.Gms.Ads.AdView adView = new Android.Gms.Ads.AdView(Context);
                // Maps each AdBanner size to the SDK size. Both smart banner values give
                // AdSize.SmartBanner, and any unlisted value falls back to AdSize.Banner.
                switch ((Element as AdBanner).Size)
                {
                    case AdBanner.Sizes.Standardbanner:
                        adView.AdSize = AdSize.Banner;
                        break;
                    case AdBanner.Sizes.LargeBanner:
                        adView.AdSize = AdSize.LargeBanner;
                        break;
                    case AdBanner.Sizes.MediumRectangle:
                        adView.AdSize = AdSize.MediumRectangle;
                        break;
                    case AdBanner.Sizes.FullBanner:
                        adView.AdSize = AdSize.FullBanner;
                        break;
                    case AdBanner.Sizes.Leaderboard:
                        adView.AdSize = AdSize.Leaderboard;
                        break;
                    case AdBanner.Sizes.SmartBannerPortrait:
                    case AdBanner.Sizes.SmartBannerLandscape:
                        adView.AdSize = AdSize.SmartBanner;
                        break;
                    default:
                        adView.AdSize = AdSize.Banner;
                        break;
                }

                adView.AdUnitId = CoreConfig.Admob_Banner_AdUnitId_Android;
                // The request is built with no extra settings.
                AdRequest.Builder adRequestBuilder = new AdRequest.Builder();

                adView.LoadAd(adRequestBuilder.Build());

                // The load is started before the view is handed over, so the ad may arrive after
                // the view is placed.
                SetNativeControl(adView);
            }

        }
    }
}
