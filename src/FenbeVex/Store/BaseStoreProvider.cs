/*
 * Provides the shared purchase flow for store backends. PurchaseProduct claims a single
 * in-progress slot and remembers the item. A subclass then either buys with game currency through
 * the command executor or reports a real-money result through the Handle* methods. Each outcome
 * raises a purchase event and frees the slot: immediately for internal buys and cancellations, and
 * after a one-second coroutine for completed or failed store purchases. Init must run first,
 * because it supplies the price model used when tracking transactions. DummyStoreProvider
 * simulates a store by completing non-currency purchases after half a second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Hollywood.Configs;
using FenbeVex.Controller;
using FenbeVex.Controllers.Commands;
using FenbeVex.Core.Network;
using FenbeVex.Core.Store.Prices;
using FenbeVex.Enums;
using FenbeVex.IoC;
using FenbeVex.Logging;
using FenbeVex.Utilities;
using Newtonsoft.Json;
using Plugins.StoreCommon;
using UnityEngine;

namespace FenbeVex.Store
{
    #region Base Store Provider

    public abstract class BaseStoreProvider : Injectable, IStoreProvider 
    {
        /// <summary>
        /// Substrings that mark a failure as a connectivity problem. Matching failures skip the
        /// crash reporter but still reach listeners and tracking.
        /// </summary>
        private readonly string[] CONNECTION_WARNINGS = { "Error Domain=SKErrorDomain Code=0", "java.net.UnknownHostException",  "Error Domain=com.apple.LocalAuthentication Code=-2"};
        protected PurchaseItem itemToPurchase;

        /// <summary>
        /// Transaction identifiers whose failure has already been reported, so a repeated failure
        /// for the same transaction is not reported to listeners or tracking again.
        /// </summary>
        private HashSet<string> mutedTransactions = new HashSet<string>();


        #region Injectables

        [Inject] protected ITrackingUtilities trackUtils;
        [Inject] protected UnityEngine.ILogger logger;
        [Inject] protected ICommandExecutor commandExecutor;
        [Inject] protected ITransport transport;
        [Inject] protected ICrashReporter errorLogger;

        #endregion

        protected PurchaseItem[] purchasesItems;
        protected IPriceModel priceModel;

        #region IStoreProvider

        public event Action OnPurchaseStateChanged;
        private bool purchaseInProgress;
        public bool PurchaseInProgress
        {
            get { return purchaseInProgress; }
            // Listeners are notified only when the flag actually changes, so assigning the same
            // value twice raises a single event.
            protected set
            {
                if (purchaseInProgress != value)
                {
                    purchaseInProgress = value;
                    OnPurchaseStateChanged.Dispatch();
                }
            }
        }
        
        public virtual string InternalStatus { get { return "No status defined"; } }

        public virtual bool isBusy { get { return false; } }

        private GameResourceEnum storeCurrentResource;

        public GameResourceEnum StoreCurrentResource
        {
            get { return storeCurrentResource; }
            set { storeCurrentResource = value; }
        }
        
        public event Action<PurchaseItem> onPurchaseComplete;
        public event Action<PurchaseItem, StoreTransaction> onRealMoneyPurchaseComplete;
        public event Action<PurchaseItem, string> onPurchaseFailed;
        public event Action<PurchaseItem> onPurchaseCanceled;
        public event Action<IList<StoreProduct>> OnGetProductsResult;
        public event Action<string> OnGetProductsError;

        /// <summary>
        /// Overrides call this first. A second purchase started while the flag is set throws, so
        /// callers should check PurchaseInProgress before starting one.
        /// </summary>
        public virtual void PurchaseProduct(PurchaseItem purchaseItem)
        {
            if (PurchaseInProgress)
            {
                throw new Exception("Purchase is already underway, can not start another one " );
            }

            PurchaseInProgress = true;
            this.itemToPurchase = purchaseItem;
        }

        /// <summary>
        /// Only hard and soft currency items are paid with in-game resources; any other currency
        /// type goes through the platform store.
        /// </summary>
        public bool CanBuyInternaly(PurchaseItem purchaseItem)
        {
            return purchaseItem.currencyType == CurrencyType.HardCurrency || purchaseItem.currencyType == CurrencyType.SoftCurrency;
        }
        
        /// <summary>
        /// Relies on itemToPurchase having been set by PurchaseProduct. Player image items take the
        /// command without dropped items. Both paths raise onPurchaseComplete and free the slot
        /// synchronously.
        /// </summary>
        protected void BuyInternally()
        {
            var config = this.Resolve<Config>();

            if (this.itemToPurchase.IsPlayerImageItem)
            {
                this.BuyInternallyWithoutDropItems(config);
                return;
            }
            
            var command = new PerformInternalPurchaseCommand(itemToPurchase, config.GameResources);

            commandExecutor.Execute(command);
            onPurchaseComplete.Dispatch(this.itemToPurchase);
            ResetPurchaseInProgress();
        }

        protected void BuyInternallyWithoutDropItems(Config config)
        {
            var command = new PerformInternalPurchaseCommandWithoutDropItem(this.itemToPurchase, config.GameResources);
            commandExecutor.Execute(command);
            
            this.onPurchaseComplete.Dispatch(this.itemToPurchase);
            this.ResetPurchaseInProgress();
        }
        
        /// <summary>
        /// For currency items, builds and injects a purchase command only to read CanExecute,
        /// without executing it. Real-money items always report true here.
        /// </summary>
        public bool CanBePurchased(PurchaseItem purchaseItem)
        {
            if (CanBuyInternaly(purchaseItem))
            {
                var config = this.Resolve<Config>();

                var command = new PerformInternalPurchaseCommand(purchaseItem, config.GameResources);
                command.Inject();

                return command.CanExecute;
            }

            return true;
        }

        #endregion

        /// <summary>
        /// Real-money listeners hear about the purchase before the generic completion listeners.
        /// The transaction is then tracked using the price and currency from the price model set in
        /// Init.
        /// </summary>
        protected void HandlePurchaseComplete(StoreTransaction transaction, PurchaseItem purchaseItem)
        {
            if(purchaseItem == null) { throw new Exception("BaseStoreProvider.HandlePurchaseComplete Executed whith itemPurchase == null");}

            onRealMoneyPurchaseComplete?.Invoke(purchaseItem, transaction);
            onPurchaseComplete?.Invoke(purchaseItem);

            float price = this.priceModel.GetPrice(purchaseItem);
            string currency = this.priceModel.GetCurrency(purchaseItem);
            
            trackUtils.Transaction(
                transactionId: transaction.transactionIdentifier,
                sku: transaction.productIdentifier,
                price: price,
                quantity: transaction.quantity,
                name: purchaseItem.itemName,
                currency: currency
            );

            // The slot stays taken for one more second before it is cleared.
            CoroutineExecutor.StartCoroutine(ResetPurchaseInProgressDelayed());
        }



        protected void HandlePurchaseCancelled(string msg)
        {
            logger.Log("HandlePurchaseCancelled: " + msg);
            ResetPurchaseInProgress();
        }

        /// <summary>
        /// Reporting is skipped only for a known transaction. For example, two failures for "T1"
        /// report once, because the first adds "T1" to the muted set. A failure with no identifier
        /// is always reported.
        /// </summary>
        protected void HandlePurchaseFailed(string msg, string transactionIdentifier = null, string productIdentifier = null)
        {
            if (!IsConnectionWarning(msg))
            {
                errorLogger.ReportError($"[{nameof(BaseStoreProvider)}] HandlePurchaseFailed - error: {msg}, transactionIdentifier: {transactionIdentifier}, productIdentifier: {productIdentifier}", string.Empty);
            }

            if (string.IsNullOrEmpty(transactionIdentifier) || !mutedTransactions.Contains(transactionIdentifier))
            {
                onPurchaseFailed?.Invoke(itemToPurchase, msg);

                // Uses the remembered item's name and falls back to the store's product identifier
                // when no item is set.
                string productId = itemToPurchase != null ? itemToPurchase.name : productIdentifier;
                
                trackUtils.TransactionFailed(productId, msg);

                mutedTransactions.Add(transactionIdentifier);
            }


            // The delayed reset runs whether or not the failure was muted, so the slot is always
            // freed.
            CoroutineExecutor.StartCoroutine(ResetPurchaseInProgressDelayed());
        }

        protected void HandlePurchaseCanceled(string transactionIdentifier = null, string productIdentifier = null)
        {
            logger.LogWarning(nameof(BaseStoreProvider), $"HandlePurchaseCanceled: transactionIdentifier: {transactionIdentifier}, productIdentifier: {productIdentifier}");
            onPurchaseCanceled?.Invoke(itemToPurchase);
            ResetPurchaseInProgress();
        }

        protected void ResetPurchaseInProgress()
        {
            itemToPurchase = null;
            PurchaseInProgress = false;
        }

        /// <summary>
        /// WaitForSeconds counts scaled game time, so a paused time scale also holds the slot.
        /// </summary>
        protected IEnumerator ResetPurchaseInProgressDelayed()
        {
             yield return new WaitForSeconds(1f);
             ResetPurchaseInProgress();
        }

        protected void HandleGetProductsResult(IList<StoreProduct> products)
        {
            OnGetProductsResult?.Invoke(products);
        }

        protected void HandleGetProductsFailed(string error)
        {
            OnGetProductsError?.Invoke(error);
        }
        
        public virtual void Init(PurchaseItem[] purchasesItems, IPriceModel priceModel)
        {
            this.purchasesItems = purchasesItems;
            this.priceModel = priceModel;
        }

        public abstract void GetProducts(IList<string> ids);
        public abstract string GetErrorMessage(string error);
        public abstract void TriggerUnfinishedTransactions();
        
        /// <summary>
        /// Removes listeners from the state-change, completion, real-money and failure events;
        /// listeners on the cancel and product events stay attached.
        /// </summary>
        public virtual void Uninit()
        {
            OnPurchaseStateChanged = null;
            onPurchaseComplete = null;
            onRealMoneyPurchaseComplete = null;
            onPurchaseFailed = null;
        }

        /// <summary>
        /// Case-sensitive substring match against each warning, returning on the first hit.
        /// </summary>
        private bool IsConnectionWarning(string error)
        {
            foreach (var connectionWarning in CONNECTION_WARNINGS)
            {
                if (error.Contains(connectionWarning))
                {
                    return true;
                }
            }

            return false;
        }
    }

    #endregion

    #region Dummy Store Provider

    public class DummyStoreProvider : BaseStoreProvider 
    {
        public override string GetErrorMessage(string error) {
            return "unknown error: " + error;
        }

        public override void GetProducts(IList<string> ids)
        {
        }

        /// <summary>
        /// Currency items are bought at once through BuyInternally, which also frees the slot.
        /// Every other item is handed to the coroutine that simulates a store response.
        /// </summary>
        public override void PurchaseProduct(PurchaseItem purchaseItem)
        {
            base.PurchaseProduct(purchaseItem);
            
            if (CanBuyInternaly(purchaseItem))
            {
                BuyInternally();
                logger.LogWarning(nameof(DummyStoreProvider), "Item bought " + purchaseItem.appStoreItemId);
            }
            else
            {
                CoroutineExecutor.StartCoroutine(HandlePurchaseCompleteWithDelay(purchaseItem));
            }
        }

        public override void TriggerUnfinishedTransactions()
        {
        }

        /// <summary>
        /// When true, the simulated store purchase reports a failure instead of completing.
        /// </summary>
        static bool FAILED = false;

        private IEnumerator HandlePurchaseCompleteWithDelay(PurchaseItem purchaseItem)
        {
            yield return new WaitForSeconds(0.5f);
            Guid guid = Guid.NewGuid();
            
            // A new GUID gives each simulated purchase its own transaction identifier, so muting
            // in HandlePurchaseFailed never suppresses a simulated failure.
            var transaction = new StoreTransaction(purchaseItem.appStoreItemId, guid.ToString(), "UserName", 1, PaymentPlatform.Editor, null, null);

            if (FAILED)
            {
                HandlePurchaseFailed("test purchase failed", transaction.transactionIdentifier, transaction.productIdentifier);
            }
            else
            {
                HandlePurchaseComplete(transaction, purchaseItem);
                logger.LogWarning(nameof(DummyStoreProvider), "Item bought " + purchaseItem.appStoreItemId);
            }
        }
    }

    #endregion
}
