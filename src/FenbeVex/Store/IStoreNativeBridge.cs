/*
 * Declares the native store bridge: product purchase, transaction finishing, and identifier
 * validation with success and error callbacks. It also triggers unfinished transactions and raises
 * purchase, error and cancel events.
 */
using Plugins.StoreCommon;
using System;
using System.Collections.Generic;

namespace FenbeVex.Store
{
    public interface IStoreNativeBridge
    {
        void TriggerUnfinishedTransactions();
        void PurchaseProduct(string productId);
        /// <summary>
        /// onPurchased puts a PaymentPlatform ahead of three strings, while onError and onCanceled
        /// pass strings only.
        /// </summary>
        event Action<PaymentPlatform, string, string, string> onPurchased;
        event Action<string, string, string> onError;
        event Action<string, string> onCanceled;
        void FinishTransaction(string transactionId, string purchaseData); // transaction id, purchase data
        void ValidateProductIdentifiers(IList<string> ids, Action<IList<StoreProduct>> onDone, Action<string> onError);

        void Uninit();
    }
}
