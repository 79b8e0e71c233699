// Stand-in for Plugin.InAppBilling: CrossInAppBilling.Current is a store on which nothing is paid.
// ConnectAsync succeeds, GetPurchasesAsync lists only OwnedPurchases (empty unless a test fills it), and
// PurchaseAsync ends as a user cancel (InAppBillingPurchaseException). Each call prints one Console line.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Plugin.InAppBilling
{
    public enum ItemType { InAppPurchase }

    public enum PurchaseState { Purchased, Pending }

    public class InAppBillingPurchase
    {
        public string ProductId { get; set; }
        public string PurchaseToken { get; set; }
        public PurchaseState State { get; set; }
    }

    public class InAppBillingPurchaseException : Exception
    {
        public InAppBillingPurchaseException(string message) : base(message) { }
    }

    public interface IInAppBilling
    {
        Task<bool> ConnectAsync(bool enablePendingPurchases);
        Task DisconnectAsync();
        Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType);
        Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string obfuscatedAccountId);
        Task<bool> AcknowledgePurchaseAsync(string purchaseToken);
    }

    public static class CrossInAppBilling
    {
        /// <summary>
        /// Test hook: purchases the account owns. Empty by default and nothing in the stand-in adds to it;
        /// only a test's own code may put a purchase here.
        /// </summary>
        public static List<InAppBillingPurchase> OwnedPurchases { get; } = new List<InAppBillingPurchase>();

        public static IInAppBilling Current { get; } = new UnpaidStore();
    }

    internal sealed class UnpaidStore : IInAppBilling
    {
        public async Task<bool> ConnectAsync(bool enablePendingPurchases)
        {
            Console.WriteLine("[InAppBilling] connected to the store");
            return true;
        }

        public async Task DisconnectAsync()
        {
            Console.WriteLine("[InAppBilling] disconnected from the store");
        }

        public async Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType)
        {
            List<InAppBillingPurchase> owned;
            lock (CrossInAppBilling.OwnedPurchases) owned = CrossInAppBilling.OwnedPurchases.ToList();
            Console.WriteLine($"[InAppBilling] purchases: {owned.Count}" + (owned.Count > 0 ? " (" + string.Join(", ", owned.Select(p => p.ProductId)) + ")" : ""));
            return owned;
        }

        public async Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string obfuscatedAccountId)
        {
            Console.WriteLine($"[InAppBilling] purchase of '{productId}' cancelled by the user (nothing is paid here)");
            throw new InAppBillingPurchaseException($"The user cancelled the purchase of '{productId}'.");
        }

        public async Task<bool> AcknowledgePurchaseAsync(string purchaseToken)
        {
            bool known;
            lock (CrossInAppBilling.OwnedPurchases) known = CrossInAppBilling.OwnedPurchases.Any(p => p.PurchaseToken == purchaseToken);
            Console.WriteLine($"[InAppBilling] acknowledge {purchaseToken}: {(known ? "done" : "no such purchase")}");
            return known;
        }
    }
}
