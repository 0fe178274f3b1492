/*
 * Declares the store provider contract, along with the payment platform and validation error
 * enums. A provider gets purchase items and a price model through Init and is released with
 * Uninit. GetProducts and PurchaseProduct return void, so their results reach callers through the
 * declared events rather than return values. Callers must subscribe to those events to learn the
 * outcome of a product query or purchase.
 */
using FenbeVex.Core.Store.Prices;
using FenbeVex.Utilities;
using Plugins.StoreCommon;
using System;
using System.Collections.Generic;

namespace FenbeVex.Store
{
    public enum PaymentPlatform
    {
        iOS,
        Android,

        Editor
    }

    public enum ValidationError
    {
        NONE,
        UNKNOWN,
        INVALID_VALUE
    }

    public interface IStoreProvider: FenbeVex.IoC.Injectable
    {
        event Action OnPurchaseStateChanged;
        event Action<IList<StoreProduct>> OnGetProductsResult;
        event Action<string> OnGetProductsError;

        bool PurchaseInProgress { get; }

        Enums.GameResourceEnum StoreCurrentResource { get; set; }

        void GetProducts(IList<string> ids);

        void PurchaseProduct(PurchaseItem purchaseItem);

        void TriggerUnfinishedTransactions();

        bool CanBePurchased(PurchaseItem purchaseItem);

        bool CanBuyInternaly(PurchaseItem purchaseItem);

        /// <summary>
        /// Unlike onPurchaseComplete, this event also passes the StoreTransaction with the item.
        /// </summary>
        event Action<PurchaseItem, StoreTransaction> onRealMoneyPurchaseComplete;

        event Action<PurchaseItem> onPurchaseComplete;

        event Action<PurchaseItem, string> onPurchaseFailed;

        event Action<PurchaseItem> onPurchaseCanceled;

        void Init(PurchaseItem[] purchasesItems, IPriceModel priceModel);

        void Uninit();

        string GetErrorMessage(string error);
    }
}
