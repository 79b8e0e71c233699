namespace PrivaLix
{
    /// <summary>
    /// The ads gate. Ads_Allowed_Show is true until CoreBilling records the no-ads purchase.
    /// </summary>
    public static class NoAdsView
    {
        /// <summary>
        /// Whether the ad SDK is started at all.
        /// </summary>
        public static bool LoadAdmob()
        {
            return !HideAds();
        }

        /// <summary>
        /// Whether banners and interstitials stay hidden.
        /// </summary>
        public static bool HideAds()
        {
            return !CoreRun.Get<bool>("Ads_Allowed_Show", null, false);
        }

        /// <summary>
        /// Whether the remove-ads toolbar button and menu entry are hidden, as nothing is left to buy.
        /// </summary>
        public static bool HideToolbarAndMenu()
        {
            return HideAds();
        }
    }
}
