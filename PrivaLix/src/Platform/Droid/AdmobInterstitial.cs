/*
 * Shows an Android interstitial ad through the IAdmobInterstitialAds dependency service and
 * returns a task that the caller can await until the ad is finished with. If no interstitial ad
 * unit is configured, the task completes at once.
 */
using System.Threading.Tasks;
using PrivaLix.config;
using PrivaLix.debug;
using PrivaLix.Platform.Droid;
using Android.App;
using Android.Gms.Ads;

[assembly: Xamarin.Forms.Dependency(typeof(AdmobInterstitial))]
namespace PrivaLix.Platform.Droid
{
    public class AdmobInterstitial : interfaces.IAdmobInterstitialAds
    {


        public Task Display()
        {
            CoreLog.debug("AdmobInterstitial show");
            // With an ad unit, the returned task completes only through the listener callbacks below.
            var displayTask = new TaskCompletionSource<bool>();

            if (CoreConfig.Admob_Interstitial_AdUnitId_Android != "")
            {
                var AdInterstitial = new InterstitialAd(Application.Context)
                {
                    AdUnitId = CoreConfig.Admob_Interstitial_AdUnitId_Android
                };

                // The AdClosed and AdFailed callbacks both finish the task with IsLoaded as it is
                // when they run. Clearing the captured reference makes any later callback a no-op,
                // so the task is completed once.
                var AdInterstitialListener = new AdInterstitialListener(AdInterstitial)
                {
                    AdClosed = () =>
                    {

                        displayTask?.TrySetResult(AdInterstitial.IsLoaded);
                        displayTask = null;
                    },
                    AdFailed = () =>
                    {
                        displayTask?.TrySetResult(AdInterstitial.IsLoaded);
                        displayTask = null;
                    }
                };

                AdRequest.Builder adRequestBuilder = new AdRequest.Builder();
                AdInterstitial.AdListener = AdInterstitialListener;

                AdInterstitial.LoadAd(adRequestBuilder.Build());
            }
            else
            {
                // With an empty ad unit id, nothing is requested and the task completes with false
                // at once.
                displayTask.TrySetResult(false);
            }

            // The wrapping task completes with the inner one but does not pass the bool on to
            // callers.
            return Task.WhenAll(displayTask.Task);
        }
    }
}
