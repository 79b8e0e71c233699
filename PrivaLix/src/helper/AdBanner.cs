using Xamarin.Forms;

namespace PrivaLix.helper;

/// <summary>
/// Placeholder view for an AdMob banner; the platform renderer (Platform/Droid/AdmobBanner)
/// draws the ad in the chosen Size.
/// </summary>
public class AdBanner : View
{
    public enum Sizes
    {
        Banner,
        IabBanner,
        Standardbanner,
        LargeBanner,
        MediumRectangle,
        FullBanner,
        Leaderboard,
        SmartBannerPortrait,
        SmartBannerLandscape
    }

    public Sizes Size { get; set; }
}
