// Stand-in for the store's billing plug-in (Plugins.StoreKitPlugin.StoreKitBridge, Plugins.StoreCommon.StoreProduct): it answers
// unpaid. A purchase ends cancelled unless a test's own call sets Pays; the product query answers from the store's own
// small catalog (named in the README), which a test may change.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Plugins.StoreCommon
{
    public class StoreProduct
    {
        public string productId;
        public string title;
        public string description;
        public float price;
        public string currency;
    }
}

namespace Plugins.StoreKitPlugin
{
    using Plugins.StoreCommon;

    public static class StoreKitBridge
    {
        public static event Action<string, string, string> onPurchased;
        public static event Action<string, string, string> onError;
        public static event Action<string, string> onCanceled;
        public static event Action<IList<StoreProduct>> onGetProductsDone;
        public static event Action<string> onGetProductsError;

        // The products the store knows (a test may change them), and whether a purchase is paid (set by a test only).
        public static readonly List<StoreProduct> Products = new List<StoreProduct>
        {
            new StoreProduct { productId = "diamonds_50", title = "50 Diamonds", description = "A pouch of diamonds", price = 0.99f, currency = "USD" },
            new StoreProduct { productId = "diamonds_120", title = "120 Diamonds", description = "A box of diamonds", price = 1.99f, currency = "USD" },
            new StoreProduct { productId = "diamonds_300", title = "300 Diamonds", description = "A chest of diamonds", price = 4.99f, currency = "USD" }
        };
        public static bool Pays;
        // Paid purchases not finished yet, by receipt: transaction id and product id.
        public static readonly Dictionary<string, KeyValuePair<string, string>> Unfinished = new Dictionary<string, KeyValuePair<string, string>>();
        public static string UserId { get; private set; }
        static int transactions;

        public static void Init(string userId, string publicKey)
        {
            UserId = userId;
        }

        public static void ValidateProductIdentifiers(IList<string> ids)
        {
            if (Products.Count == 0)
            {
                if (onGetProductsError != null) onGetProductsError("The store is not available");
                return;
            }
            if (onGetProductsDone != null) onGetProductsDone(Products.Where(p => ids.Contains(p.productId)).ToList());
        }

        public static void PurchaseProduct(string productId)
        {
            var transactionId = "T" + (++transactions);
            if (!Pays)
            {
                if (onCanceled != null) onCanceled(transactionId, productId);
                return;
            }
            if (Products.All(p => p.productId != productId))
            {
                if (onError != null) onError(transactionId, productId, "Unknown product " + productId);
                return;
            }
            var receipt = "{\"orderId\":\"" + transactionId + "\",\"productId\":\"" + productId + "\",\"userId\":\"" + UserId + "\"}";
            Unfinished[receipt] = new KeyValuePair<string, string>(transactionId, productId);
            if (onPurchased != null) onPurchased(transactionId, productId, receipt);
        }

        public static void FinishTransaction(string purchaseData)
        {
            Unfinished.Remove(purchaseData ?? string.Empty);
        }

        public static void TriggerUnfinishedTransactions()
        {
            foreach (var t in Unfinished.ToList())
            {
                if (onPurchased != null) onPurchased(t.Value.Key, t.Value.Value, t.Key);
            }
        }
    }
}
