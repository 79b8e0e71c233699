using System.Collections.Generic;

namespace PrivaLix.config
{
    /// <summary>
    /// Store product ids that remove the ads.
    /// </summary>
    public static class CoreBillingConfig
    {
        public static List<string> No_Ads_Billing_ID_List = new List<string>();
    }
}
