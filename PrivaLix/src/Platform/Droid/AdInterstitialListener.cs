using System;
using Android.Gms.Ads;

namespace PrivaLix.Platform.Droid
{
    /// <summary>
    /// Listener for one interstitial ad: turns the ad's closed and failed-to-load callbacks into
    /// the AdClosed and AdFailed actions (either may be left null).
    /// </summary>
    public class AdInterstitialListener : AdListener
    {
        private readonly InterstitialAd ad;

        public Action AdClosed { get; set; }
        public Action AdFailed { get; set; }

        public AdInterstitialListener(InterstitialAd ad)
        {
            this.ad = ad;
        }

        public override void OnAdLoaded()
        {
            base.OnAdLoaded();
            // A loaded interstitial is shown at once; closing it completes the caller.
            ad?.Show();
        }

        public override void OnAdClosed()
        {
            base.OnAdClosed();
            AdClosed?.Invoke();
        }

        public override void OnAdFailedToLoad(int errorCode)
        {
            base.OnAdFailedToLoad(errorCode);
            AdFailed?.Invoke();
        }
    }
}
