/*
 * Shows one purchasable store item and raises onPurchaseSelected when its button is clicked while
 * a purchase is possible. Init must run first to attach the button and store-provider listeners,
 * and OnDestroy detaches them. SetData must come before any click or purchase-state change,
 * because both read purchaseItem. Readiness is recomputed on each read, not stored.
 */
using System;
using FenbeVex.UI;
using FenbeVex.Utilities;
using FenbeVex.IoC;
using FenbeVex.LanguageSystem;
using UnityEngine;
using Newtonsoft.Json;
using UnityEngine.UI;
using FenbeVex.Store;
using FenbeVex.Core.Store.Prices;

namespace FenbeVex.Store
{
    public class AbstractStoreResourcePurchaseItemView : UIView, IConsumableItem
    {
        [SerializeField] protected Button purchaseButton;
        [SerializeField] protected Image purchaseIcon;
        [SerializeField] protected Text purchasePrice;
        [SerializeField] protected GameObject purchasePriceIcon;
        [SerializeField] protected StandardText purchaseDescription;

        [Inject] protected IPriceModel priceModel;

        [Inject] protected IStoreProvider storeProvider;
        [Inject] private LanguageManager languageManager;
        [Inject]private ILogger logger;
        public event Action<IConsumableItem> onPurchaseSelected;
        
        protected PurchaseItem purchaseItem;

        public override void Init()
        {
            base.Init();

            storeProvider.OnPurchaseStateChanged += OnPurchaseStateChanged;

            purchaseButton.onClick.AddListener(() => { PurchaseButtonClicked(); });
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            
            purchaseButton.onClick.RemoveAllListeners();

            if (storeProvider != null)
            {
                storeProvider.OnPurchaseStateChanged -= OnPurchaseStateChanged;
            }
        }

        public PurchaseItem PurchaseItem => purchaseItem;
        
        public void SetData(PurchaseItem item)
        {
            purchaseItem = item;
            UpdateView();
        }

        protected virtual void UpdateView()
        {
            purchaseButton.interactable = ReadyToPurchase;

            purchaseIcon.sprite = purchaseItem.icon;

            switch (purchaseItem.currencyType)
            {
                case CurrencyType.RealMoney:
                    // Real-money labels need the price model, so "offline" appears whenever
                    // ReadyToPurchase is false, including while any purchase is in progress.
                    purchasePrice.text = ReadyToPurchase ? purchaseItem.GetPriceLabel(purchaseItem, priceModel, languageManager.CurrentLanguage, logger) : "offline";
                    purchasePriceIcon.SetActive(false);
                    break;
                case CurrencyType.HardCurrency:
                    purchasePrice.text = purchaseItem.price.ToString();
                    purchasePriceIcon.SetActive(true);
                    break;
                default:
                    // Any other currency, such as SoftCurrency or Advertisement, throws, so
                    // SetData fails for such items.
                    throw new InvalidOperationException(string.Format("unsupported currency type: {0}", purchaseItem.currencyType));
            }
        }

        private void OnPurchaseStateChanged()
        {
            // Only the button state follows purchase-state changes; the price text stays as it is
            // until SetData runs again.
            purchaseButton.interactable = ReadyToPurchase;
        }

        protected void PurchaseButtonClicked()
        {
            if (ReadyToPurchase)
            {
                DispatchEvent();
            }
            else
            {
                logger.LogWarning(GetType().Name, "cannot execute click, priceModel is not ready");
            }
        }

        protected void DispatchEvent()
        {
            onPurchaseSelected.Dispatch(this);
        }

        protected bool ReadyToPurchase
        {
            get
            {
                // No purchase may be in progress, and real-money items also need a ready price
                // model; for example, a HardCurrency item is purchasable before prices load, but a
                // RealMoney one is not.
                return !storeProvider.PurchaseInProgress && (purchaseItem.currencyType != CurrencyType.RealMoney || priceModel.IsReady);
            }
        }
    }
}
