/*
 * Handles in-app purchases of the no-ads product through Plugin.InAppBilling and records the
 * result under the "Ads_Allowed_Show" setting through CoreRun.Save. Purchase_No_Ads, Check_No_Ads
 * and PurchaseItem first ask APIWasItemPurchased whether an ID is already owned, and only then
 * call APIPurchaseItem to offer a purchase. Both API helpers connect to the store, make one store
 * call and disconnect in a finally block, so every check or purchase opens and closes its own
 * connection. When a no-ads ID is owned or bought, the page manager from DependencyService is told
 * to hide all ads.
 */
using Plugin.InAppBilling;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace PrivaLix
{
    public class CoreBilling
    {
        /// <summary>
        /// Check if anything was purchased
        /// </summary>
        public static async Task<bool> Purchase_No_Ads()
        {
            PrivaLix.debug.CoreLog.debug("CoreBilling Purchase_No_Ads start", false);
            try
            {
                foreach (string Billing_ID in PrivaLix.config.CoreBillingConfig.No_Ads_Billing_ID_List)
                {
                    PrivaLix.debug.CoreLog.debug("CoreBilling Purchase_No_Ads check " + Billing_ID, false);
                    // APIWasItemPurchased returns false both when the item is not owned and when
                    // the store cannot be reached, so both cases move on to the next ID.
                    if (await APIWasItemPurchased(Billing_ID))
                    {
                        PrivaLix.debug.CoreLog.debug("CoreBilling Purchase_No_Ads send Hide_All_Ads", false);
                        // BeginInvokeOnMainThread only queues the work, so true is returned before
                        // the setting is saved and the ads are hidden.
                        Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                        {
                            CoreRun.Save("Ads_Allowed_Show", false);
                            DependencyService.Get<PrivaLix.interfaces.IPage_Manager>().Hide_All_Ads(true);
                        });
                        return true;
                    }
                }
                // Only the first list entry is offered for purchase. An empty list makes this
                // index throw, which the catch below turns into false.
                return await APIPurchaseItem(PrivaLix.config.CoreBillingConfig.No_Ads_Billing_ID_List[0], "");
            }
            catch (Exception ex)
            {
                PrivaLix.debug.CoreExceptionHandler.SentryCoreB7Exception(ex);
            }
            return false;
        }

        /// <summary>
        /// Check Ads
        /// </summary>
        public static async Task<bool> Check_No_Ads()
        {
            PrivaLix.debug.CoreLog.debug("CoreBilling Check_No_Ads start", false);
            try
            {
                bool Hash_Purchased_No_Ads = false;
                foreach (string Billing_ID in PrivaLix.config.CoreBillingConfig.No_Ads_Billing_ID_List)
                {
                    PrivaLix.debug.CoreLog.debug("CoreBilling Check_No_Ads check " + Billing_ID, false);
                    // A store connection failure reads as not purchased here, so it ends with
                    // "Ads_Allowed_Show" saved as true, and the not-connected dialog can appear
                    // once for each ID in the list.
                    if (await APIWasItemPurchased(Billing_ID))
                    {
                        PrivaLix.debug.CoreLog.debug("CoreBilling Check_No_Ads send Hide_All_Ads", false);
                        Hash_Purchased_No_Ads = true;
                    }
                }
                if (Hash_Purchased_No_Ads)
                    CoreRun.Save("Ads_Allowed_Show", false);
                else
                    CoreRun.Save("Ads_Allowed_Show", true);

                return Hash_Purchased_No_Ads;
            }
            catch (Exception ex)
            {
                PrivaLix.debug.CoreExceptionHandler.SentryCoreB7Exception(ex);
            }
            return false;
        }

        /// <summary>
        /// Check if there is an item purchased with given billing id.
        /// If not it offers purchase.
        /// </summary>
        /// <param name="productId">id as defined in store (ex: CP001)</param>
        /// <param name="payload">extra dev payload</param>
        public static async Task<bool> PurchaseItem(string productId, string payload)
        {
            PrivaLix.debug.CoreLog.debug("CoreBilling PurchaseItem start", false);
            if (await APIWasItemPurchased(productId))
                return true;
            else
                return await APIPurchaseItem(productId, payload);
        }

        /// <summary>
        /// Offers the purchase of the item with the given id
        /// and acknowledges it when it was purchased.
        /// </summary>
        /// <param name="productId">id as defined in store (ex: CP001)</param>
        /// <param name="payload">extra dev payload</param>
        private static async Task<bool> APIPurchaseItem(string productId, string payload)
        {
            PrivaLix.debug.CoreLog.debug("CoreBilling APIPurchaseItem start " + productId, false);

            var billing = CrossInAppBilling.Current;
            try
            {
                try
                {
                    // When the connection fails, the early return still runs the finally block, so
                    // DisconnectAsync is always awaited.
                    var connected = await billing.ConnectAsync(true);

                    if (!connected)
                    {
                        CoreAlert.Dialog(PrivaLix.helper.Translator.Instance["Not_Connected"], PrivaLix.helper.Translator.Instance["Not_Connected_To_Store"]);
                        return false;
                    }

                    var purchase = await billing.PurchaseAsync(productId, ItemType.InAppPurchase, null);

                    //possibility that a null came through.
                    //if purchase is == null
                    if (purchase == null)
                    {
                        CoreAlert.Dialog(PrivaLix.helper.Translator.Instance["Not_Purchased"], PrivaLix.helper.Translator.Instance["Not_Purchased_Cant_Perform"]);
                        return false;
                    }
                    else if (purchase.State == Plugin.InAppBilling.PurchaseState.Purchased)
                    {
                        PrivaLix.debug.CoreLog.debug("CoreBilling APIPurchaseItem finish " + productId, false);
                        // Ads are hidden and the stat is recorded only for IDs in the no-ads list,
                        // before acknowledgement is attempted.
                        if (PrivaLix.config.CoreBillingConfig.No_Ads_Billing_ID_List.Contains(productId))
                        {
                            CoreRun.Save("Ads_Allowed_Show", false);
                            CoreRun.Call_Stats("New_App_Purchase_No_Ads");
                            DependencyService.Get<PrivaLix.interfaces.IPage_Manager>().Hide_All_Ads(true);
                        }
                        try
                        {
                            // Any exception from the acknowledgement is caught and dropped, so a
                            // completed purchase still returns true.
                            await Plugin.InAppBilling.CrossInAppBilling.Current.AcknowledgePurchaseAsync(purchase.PurchaseToken);
                        }
                        catch (Exception)
                        {

                        }
                        return true;
                    }

                }
                catch (InAppBillingPurchaseException pEx)
                {
                    PrivaLix.debug.CoreLog.debug("Error: " + pEx, false);
                }
                catch (Exception ex)
                {
                    PrivaLix.debug.CoreExceptionHandler.SentryCoreB7Exception(ex);
                    //Something else has gone wrong, log it
                    PrivaLix.debug.CoreLog.debug("Issue connecting: " + ex, false);
                }
            }
            finally
            {
                await billing.DisconnectAsync();
            }

            return false;
        }
        /// <summary>
        /// Looks for productId among the in-app purchases the store reports. It returns false when
        /// not connected, when the list is null or has no match, and when any exception is caught.
        /// </summary>
        private static async Task<bool> APIWasItemPurchased(string productId)
        {
            var billing = CrossInAppBilling.Current;
            try
            {
                try
                {
                    var connected = await billing.ConnectAsync(true);

                    if (!connected)
                    {
                        CoreAlert.Dialog(PrivaLix.helper.Translator.Instance["Not_Connected"], PrivaLix.helper.Translator.Instance["Not_Connected_To_Store"]);
                        return false;
                    }

                    //check purchases
                    var purchases = await billing.GetPurchasesAsync(ItemType.InAppPurchase);
                    // When purchases is null, the null-conditional makes the comparison null ==
                    // true, which is false.
                    if (purchases?.Any(p => p.ProductId == productId) == true)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                catch (InAppBillingPurchaseException pEx)
                {
                    PrivaLix.debug.CoreLog.debug("Error: " + pEx, false);
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                await billing.DisconnectAsync();
            }
            return false;
        }
    }
}
