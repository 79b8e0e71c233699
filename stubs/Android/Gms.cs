// Stand-in for Google Play services (Android.Gms.Ads, Android.Gms.Common) and Huawei.Hms.Api.
// Ads are an outside service that is not rebuilt here: there is no ad network, so a load prints a
// line and an interstitial reports that it failed to load (nothing is shown).
// Availability: this phone counts as having Google Play services (so the store link is opened
// through the Launcher) and no Huawei services; both answers can be changed.
using System;

namespace Android.Gms.Common
{
    public static class ConnectionResult
    {
        public const int Success = 0;
        public const int ServiceMissing = 1;
    }

    public class GoogleApiAvailability
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

        /// <summary>What IsGooglePlayServicesAvailable answers.</summary>
        public int Answer { get; set; } = ConnectionResult.Success;

        public int IsGooglePlayServicesAvailable(Android.Content.Context context) => Answer;
    }
}

namespace Huawei.Hms.Api
{
    public class HuaweiApiAvailability
    {
        public static HuaweiApiAvailability Instance { get; } = new HuaweiApiAvailability();

        /// <summary>What IsHuaweiMobileServicesAvailable answers.</summary>
        public int Answer { get; set; } = Android.Gms.Common.ConnectionResult.ServiceMissing;

        public int IsHuaweiMobileServicesAvailable(Android.Content.Context context) => Answer;
    }
}

namespace Android.Gms.Ads
{
    public static class MobileAds
    {
        public static bool Initialized { get; private set; }

        public static void Initialize(Android.Content.Context context)
        {
            Initialized = true;
            Console.WriteLine("[ads] MobileAds.Initialize");
        }
    }

    public sealed class AdSize
    {
        AdSize(string name) { Name = name; }
        public string Name { get; }
        public override string ToString() => Name;

        public static readonly AdSize Banner = new AdSize("Banner");
        public static readonly AdSize LargeBanner = new AdSize("LargeBanner");
        public static readonly AdSize MediumRectangle = new AdSize("MediumRectangle");
        public static readonly AdSize FullBanner = new AdSize("FullBanner");
        public static readonly AdSize Leaderboard = new AdSize("Leaderboard");
        public static readonly AdSize SmartBanner = new AdSize("SmartBanner");
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    /// <summary>Callbacks of an ad.</summary>
    public class AdListener
    {
        public virtual void OnAdLoaded() { }
        public virtual void OnAdFailedToLoad(int errorCode) { }
        public virtual void OnAdOpened() { }
        public virtual void OnAdClosed() { }
    }

    /// <summary>A banner view; loading shows nothing here.</summary>
    public class AdView : Android.Views.ViewGroup
    {
        public AdView(Android.Content.Context context) : base(context) { }

        public AdSize AdSize { get; set; }
        public string AdUnitId { get; set; }

        public void LoadAd(AdRequest request) => Console.WriteLine("[ads] banner " + AdSize + " " + AdUnitId + " load (no ad network)");
    }

    public class InterstitialAd
    {
        /// <summary>The error code AdMob gives when no ad could be had.</summary>
        public const int ErrorCodeNoFill = 3;

        public InterstitialAd(Android.Content.Context context) { }

        public string AdUnitId { get; set; }
        public bool IsLoaded { get; private set; }
        public AdListener AdListener { get; set; }

        /// <summary>No ad network here: the load fails (no fill). As with AdMob, the callback comes
        /// later on the caller's thread (its SynchronizationContext), never inside LoadAd.</summary>
        public void LoadAd(AdRequest request)
        {
            Console.WriteLine("[ads] interstitial " + AdUnitId + " load (no ad network)");
            var listener = AdListener;
            if (listener == null) return;
            var context = System.Threading.SynchronizationContext.Current;
            if (context != null) context.Post(_ => listener.OnAdFailedToLoad(ErrorCodeNoFill), null);
            else System.Threading.ThreadPool.QueueUserWorkItem(_ => listener.OnAdFailedToLoad(ErrorCodeNoFill));
        }

        public void Show() { }
    }
}
