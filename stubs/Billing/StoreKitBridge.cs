// Stand-in for the store's billing plug-in (Plugins.StoreKitPlugin.StoreKitBridge, Plugins.StoreCommon.StoreProduct): it answers
// unpaid. A purchase ends cancelled unless a test's own call sets Pays; products are only those a test gave it.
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

        // Set by a test only: the products the store knows, and whether a purchase is paid.
        public static readonly List<StoreProduct> Products = new List<StoreProduct>();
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
