// Stand-in for the Plugin.InAppBilling package (not the maker's code): a billing service that answers unpaid.
// No purchase is ever completed; the store reports only the purchases a test has added itself.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Plugin.InAppBilling
{
    /// <summary>
    /// An in-memory billing service where connecting and disconnecting always succeed. Purchases
    /// exist only through AddPurchaseForTest, and acknowledging or consuming finds them by token.
    /// Current creates one shared instance on first access.
    /// </summary>
    public enum ItemType
    {
        InAppPurchase
    }

    public enum PurchaseState
    {
        Purchased,
        Canceled
    }

    public enum PurchaseError
    {
        AlreadyOwned,
        AppStoreUnavailable,
        BillingUnavailable,
        ItemUnavailable,
        PaymentInvalid,
        PaymentNotAllowed,
        ServiceUnavailable
    }

    public class InAppBillingPurchase
    {
        public string ProductId { get; set; }
        public string PurchaseToken { get; set; }
        public PurchaseState State { get; set; }
        public bool IsAcknowledged { get; set; }
    }

    public class InAppBillingPurchaseException : Exception
    {
        public PurchaseError PurchaseError { get; }

        public InAppBillingPurchaseException(PurchaseError error) : base(error.ToString())
        {
            PurchaseError = error;
        }
    }

    public interface IInAppBilling
    {
        Task<bool> ConnectAsync(bool enablePendingPurchases = true);
        Task DisconnectAsync();
        Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string obfuscatedAccountId = null, string obfuscatedProfileId = null);
        Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType);
        Task<bool> AcknowledgePurchaseAsync(string purchaseToken);
        Task<bool> ConsumePurchaseAsync(string productId, string purchaseToken);
    }

    /// <summary>
    /// The store of this machine: connected, and nothing is ever bought through it
    /// </summary>
    public class InAppBillingImplementation : IInAppBilling
    {
        private readonly List<InAppBillingPurchase> m_Purchases = new List<InAppBillingPurchase>();

        /// <summary>
        /// For a test's own call only: the store then reports this product as bought
        /// </summary>
        public void AddPurchaseForTest(string productId)
        {
            lock (m_Purchases)
            {
                m_Purchases.Add(new InAppBillingPurchase { ProductId = productId, PurchaseToken = Guid.NewGuid().ToString("N"), State = PurchaseState.Purchased });
            }
        }

        /// <summary>
        /// Always true with no store behind it, whereas the real plugin connects to the platform's
        /// billing service.
        /// </summary>
        public Task<bool> ConnectAsync(bool enablePendingPurchases = true) => Task.FromResult(true);

        public Task DisconnectAsync() => Task.CompletedTask;

        /// <summary>
        /// The purchase is never completed: no payment can be made here
        /// </summary>
        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string obfuscatedAccountId = null, string obfuscatedProfileId = null)
        {
            // Returns null at once, whereas the real plugin opens the store's purchase flow.
            return Task.FromResult<InAppBillingPurchase>(null);
        }

        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType)
        {
            lock (m_Purchases)
            {
                return Task.FromResult<IEnumerable<InAppBillingPurchase>>(m_Purchases.ToList());
            }
        }

        public Task<bool> AcknowledgePurchaseAsync(string purchaseToken)
        {
            lock (m_Purchases)
            {
                InAppBillingPurchase purchase = m_Purchases.FirstOrDefault(x => x.PurchaseToken == purchaseToken);
                if (purchase != null)
                {
                    purchase.IsAcknowledged = true;
                }
                return Task.FromResult(purchase != null);
            }
        }

        public Task<bool> ConsumePurchaseAsync(string productId, string purchaseToken)
        {
            lock (m_Purchases)
            {
                return Task.FromResult(m_Purchases.RemoveAll(x => x.ProductId == productId && x.PurchaseToken == purchaseToken) > 0);
            }
        }
    }

    public static class CrossInAppBilling
    {
        private static readonly Lazy<IInAppBilling> m_Implementation = new Lazy<IInAppBilling>(() => new InAppBillingImplementation());

        public static IInAppBilling Current => m_Implementation.Value;
    }
}
