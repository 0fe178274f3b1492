/*
 * Prices purchase items through a store provider. Init takes the items, a logger and a real-money
 * switch, and RequestPrices fetches the prices. IsReady, InProgress and the error message report
 * status.
 */
using FenbeVex.Store;
using UnityEngine;

namespace FenbeVex.Core.Store.Prices
{
    public interface IPriceModel
    {
        void Init(PurchaseItem[] items, ILogger loggger, bool disableRealMoneyPurchase, IStoreProvider storeProvider);

        bool IsReady { get; }
        void SetErrorMessage(string error);
        string GetErrorMessage();
        bool InProgress { get; }

        float GetPrice(PurchaseItem item);
        string GetCurrency(PurchaseItem item);
        void RequestPrices();
    }
}
