/*
 * Store popup that lists purchasable packs for one resource at a time. Energy, cash and diamonds
 * toggles choose the resource, which is kept in storeProvider.StoreCurrentResource. Init
 * subscribes to purchase completion, then either builds the list at once or runs CheckPriceModel,
 * which requests prices, shows a countdown of up to ten seconds, and then opens the store, reports
 * an error or shows a purchase-in-progress notice. OpenStore clears the rows and fills them with
 * item widgets, placing at most maxItemsPerRow in each row and subscribing to every item's
 * selection. A selection passes a one-second guard before leading to a confirm popup, a direct
 * purchase or an out-of-resource popup. OnDestroy stops both coroutines and drops the
 * subscriptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Hollywood.Views;
using Hollywood.Configs;
using Hollywood.Views.HeaderViews;
using Hollywood.Views.UI;
using FenbeVex;
using FenbeVex.Core.Store;
using FenbeVex.Core.Store.Prices;
using FenbeVex.Core.UI;
using FenbeVex.Enums;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.CommonUI;
using FenbeVex.IoC;
using FenbeVex.LanguageSystem;
using FenbeVex.Localization;
using FenbeVex.Store;
using FenbeVex.UI;
using FenbeVex.Utilities;
using FenbeVex.UserResourceEngine.Configs;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.StoreViews
{
    public class StoreView2 : PopupView, IStoreView
    {
        [Header("Toggles")]
        [SerializeField]
        Toggle energyToggle;
        [SerializeField]
        Toggle cashToggle;
        [SerializeField]
        Toggle diamondsToggle;

        [Header("Bars")]
        [SerializeField]
        Transform energyBarPanel;
        [SerializeField]
        Transform cashBarPanel;
        [SerializeField]
        Transform diamondsBarPanel;

        /// <summary>
        /// Rows are filled in array order; items are no longer placed once every row is full.
        /// </summary>
        [SerializeField]
        [Header("Rows")]
        Transform[] rows;

        [Inject]
        IPriceModel priceModel;
        [Inject]
        UnityEngine.ILogger logger;
        [Inject]
        GlobalViewModel globalViewModel;
        [Inject]
        Config config;
        [Inject]
        IWidgetManager widgetManager;
        [Inject]
        PopUpManager popUpManager;
        [Inject]
        CameraView cameraView;
        [Inject]
        ViewUtil viewUtil;
        [Inject]
        ILocalizationManager localization;
        [Inject]
        LanguageManager languageManager;
        [Inject]
        IStoreProvider storeProvider;

        /// <summary>
        /// Set when an item is selected; UpdateCoroutine clears it about one second later, and
        /// selections made in between are ignored.
        /// </summary>
        bool isPurchasing;
        /// <summary>
        /// Coroutine handles kept so OnDestroy can stop them; checkPriceCoroutine is left unset
        /// when Init opens the store directly.
        /// </summary>
        CoroutineExecutor.CoroutineItem updateCoroutine;
        CoroutineExecutor.CoroutineItem checkPriceCoroutine;

        [SerializeField]
        int maxItemsPerRow = 3;

        /// <summary>
        /// Item widgets currently subscribed to selection; they are unsubscribed and the list is
        /// emptied before each rebuild.
        /// </summary>
        List<IConsumableItem> resourcePurchaseItems = new List<IConsumableItem>();

        public override void Init()
        {
            base.Init();
            storeProvider.onPurchaseComplete += HandlerOnPurchaseComplete;

            // Only the toggle matching the stored resource starts on. Because this happens before
            // the listeners are attached, it does not trigger a rebuild.
            diamondsToggle.isOn = storeProvider.StoreCurrentResource == GameResourceEnum.Diamonds;
            cashToggle.isOn = storeProvider.StoreCurrentResource == GameResourceEnum.Cash;
            energyToggle.isOn = storeProvider.StoreCurrentResource == GameResourceEnum.Energy;

            // Each listener reads its own toggle's isOn, and the Show methods ignore the off
            // event, so only the toggle being turned on rebuilds the store.
            diamondsToggle.onValueChanged.AddListener(x => ShowDiamonds(diamondsToggle.isOn));
            energyToggle.onValueChanged.AddListener(x => ShowEnergy(energyToggle.isOn));
            cashToggle.onValueChanged.AddListener(x => ShowCash(cashToggle.isOn));

            // The list is built immediately only when prices are loaded and no purchase is
            // pending; otherwise CheckPriceModel waits and decides.
            if (priceModel.IsReady && !storeProvider.PurchaseInProgress)
            {
                OpenStore();
            }
            else
            {
                checkPriceCoroutine = CoroutineExecutor.StartCoroutine(CheckPriceModel(null), null);
            }

            // Runs for as long as the popup exists, to release the selection guard.
            updateCoroutine = CoroutineExecutor.StartCoroutine(UpdateCoroutine(), null);
        }

        IEnumerator UpdateCoroutine()
        {
            while (true)
            {
                // After a selection, waits one second and then allows the next one; otherwise it
                // checks again on the next frame.
                if (isPurchasing)
                {
                    yield return new WaitForSeconds(1f);
                    isPurchasing = false;
                }
                else
                {
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Rebuilds the three resource bars on each call, clearing their panels first so bars do
        /// not accumulate. Clicking a bar turns on the matching toggle, which rebuilds the list
        /// through the toggle listeners.
        /// </summary>
        public override void UpdateWidgets()
        {
            base.UpdateWidgets();

            energyBarPanel.RemoveChildren();
            var energyBar = widgetManager.Show<EnergyBarView>(energyBarPanel, false, false, false, false);
            energyBar.clickAction = () => energyToggle.isOn = true;

            cashBarPanel.RemoveChildren();
            var cashBar = widgetManager.Show<CashBarView>(cashBarPanel, false, false, false, false);
            cashBar.clickAction = () => cashToggle.isOn = true;

            diamondsBarPanel.RemoveChildren();
            var diamondsBar = widgetManager.Show<DiamondsBarView>(diamondsBarPanel, false, false, false, false);
            diamondsBar.clickAction = () => diamondsToggle.isOn = true;

            cashBar.InitValues();
            diamondsBar.InitValues();
            energyBar.InitValues();
        }

        protected override void OnDestroy()
        {
            // The coroutines are stopped before the base teardown so neither keeps acting on this
            // view.
            CoroutineExecutor.StopCoroutine(updateCoroutine);
            CoroutineExecutor.StopCoroutine(checkPriceCoroutine);
            base.OnDestroy();

            diamondsToggle.onValueChanged.RemoveAllListeners();
            energyToggle.onValueChanged.RemoveAllListeners();
            cashToggle.onValueChanged.RemoveAllListeners();
            RemoveAllListeners();

            // Marks the store as closed again after OpenStore marked it open.
            if (globalViewModel != null)
            {
                globalViewModel.StoreIsOpen = false;
            }
        }

        /// <summary>
        /// A null item means the store itself is being opened; a non-null item is a selection to
        /// resume once prices are ready.
        /// </summary>
        IEnumerator CheckPriceModel(IConsumableItem item)
        {
            priceModel.RequestPrices();
            // Gives the price request half a second before checking whether it is still running.
            yield return new WaitForSeconds(0.5f);

            if (priceModel.InProgress)
            {
                // Deadline ten whole seconds ahead. At 42.7 seconds of real time, endTime is 52
                // and the first message shows "10s".
                int endTime = (int)Time.realtimeSinceStartup + 10;
                int secondsLeft = endTime - (int)Time.realtimeSinceStartup;
                // Shown without the queue, without hiding other popups and without an OK button,
                // so the wait cannot be dismissed with OK.
                IOkPopUp popup = ShowPopup("Please Wait!", string.Format("Connecting to Store... [{0}s]", secondsLeft), false, false, false);
                yield return new WaitForEndOfFrame();

                while (priceModel.InProgress)
                {
                    secondsLeft = endTime - (int)Time.realtimeSinceStartup;
                    // Stops waiting at the deadline or when the wait popup has been closed or
                    // disabled, and records "timeout" as the price model's error.
                    if (secondsLeft <= 0 || popup == null || !popup.isActiveAndEnabled)
                    {
                        priceModel.SetErrorMessage("timeout");
                        break;
                    }
                    // Refreshes the remaining seconds once per frame.
                    popup.SetData("Please Wait!", string.Format("Connecting to Store... [{0}s]", secondsLeft), null, null, null, string.Empty);
                    yield return new WaitForEndOfFrame();
                }
            }

            // Exceptions raised while acting on the result are logged here rather than leaving the
            // coroutine.
            try
            {
                if (priceModel.IsReady)
                {
                    // A pending purchase takes priority over opening the store or resuming a
                    // selection.
                    if (storeProvider.PurchaseInProgress)
                    {
                        ShowInProgressPopup();
                    }
                    else if (item == null)
                    {
                        // Closes the wait popup before showing store content.
                        popUpManager.Hide<IOkPopUp>();
                        OpenStore();
                    }
                    else
                    {
                        popUpManager.Hide<IOkPopUp>();
                        HandlerOnPurchaseItemSelectedAfterCheckingPriceModel(item);
                    }
                }
                else
                {
                    // On failure or timeout, the error popup appears and the store is still built.
                    ShowErrorPopup(priceModel.GetErrorMessage());
                    OpenStore();
                }
            }
            catch (Exception e)
            {
                string message = string.Format("error in CheckPriceModel - {0} - {1}", e.Message, e.StackTrace);
                logger.LogError("StoreView2", message);
            }
        }

        void ShowErrorPopup(string error)
        {
            // storeProvider turns the price model's error string into the message that is shown.
            string message = storeProvider.GetErrorMessage(error);
            ShowPopup("Oops!", message, true, true, true);
        }

        void ShowInProgressPopup()
        {
            ShowPopup("Purchase in progress!", "Please wait while we complete your purchase...", true, true, true);
        }

        /// <summary>
        /// With hideAllBefore set, any OK popup is hidden and then all popups are hidden before the
        /// new one is shown. The result always has its back button set to NotCloseable, so with
        /// showOKButton false neither control closes it.
        /// </summary>
        IOkPopUp ShowPopup(string title, string msg, bool useQueue, bool hideAllBefore, bool showOKButton)
        {
            if (hideAllBefore)
            {
                popUpManager.Hide<IOkPopUp>();
                popUpManager.HideAll();
            }

            var popup = popUpManager.Show<IOkPopUp>(null, true, useQueue, false, true);
            popup.SetData(title, msg, null, null, null, string.Empty);
            popup.OkButtonVisibility = showOKButton;
            popup.BackButtonType = PopupBackButtonType.NotCloseable;
            return popup;
        }

        /// <summary>
        /// Left empty, so this view disables nothing through this hook.
        /// </summary>
        protected override void DisableInteractiveItems()
        {
        }

        /// <summary>
        /// Unsubscribes from purchase completion and from every listed item widget, then empties
        /// the list.
        /// </summary>
        void RemoveAllListeners()
        {
            storeProvider.onPurchaseComplete -= HandlerOnPurchaseComplete;
            resourcePurchaseItems.ForEach(x => x.onPurchaseSelected -= HandlerOnPurchaseItemSelected);
            resourcePurchaseItems.Clear();
        }

        /// <summary>
        /// Each Show method ignores the toggle being turned off. Otherwise it stores the new
        /// resource on storeProvider, so the choice persists in the provider, and rebuilds the
        /// list.
        /// </summary>
        void ShowCash(bool isOn)
        {
            if (!isOn)
            {
                return;
            }
            storeProvider.StoreCurrentResource = GameResourceEnum.Cash;
            OpenStore();
        }

        void ShowEnergy(bool isOn)
        {
            if (!isOn)
            {
                return;
            }
            storeProvider.StoreCurrentResource = GameResourceEnum.Energy;
            OpenStore();
        }

        void ShowDiamonds(bool isOn)
        {
            if (!isOn)
            {
                return;
            }
            storeProvider.StoreCurrentResource = GameResourceEnum.Diamonds;
            OpenStore();
        }

        void OpenStore()
        {
            try
            {
                // Asks the provider to process unfinished transactions every time the store is
                // built.
                storeProvider.TriggerUnfinishedTransactions();

                Camera camera = cameraView.As<Camera>();
                // Header text is shown only when the camera aspect is at most 1.5: a 4:3 screen
                // (1.33) shows it and 16:9 (1.78) hides it.
                headerText.gameObject.SetActive(camera.aspect <= 1.5);

                globalViewModel.StoreIsOpen = true;

                // Resource configs are matched by comparing their id with the enum's integer
                // value; unsupported resources keep -1.
                int resourceId = -1;
                switch (storeProvider.StoreCurrentResource)
                {
                    case GameResourceEnum.Energy:
                    case GameResourceEnum.Cash:
                    case GameResourceEnum.Diamonds:
                        resourceId = (int)storeProvider.StoreCurrentResource;
                        break;
                    default:
                        logger.LogError(GetType().Name, "unsupported resource to show, implement behaviour");
                        break;
                }

                // Clearing subscriptions and row children first keeps a rebuild from duplicating
                // widgets or handlers.
                RemoveAllListeners();
                foreach (Transform row in rows)
                {
                    row.RemoveChildren();
                }

                // Keeps items that have resources, are not hidden and are available in the
                // player's region code.
                List<PurchaseItem> items = config.PurchasesItems
                    .FindAll(x => x.resources != null && !x.hidden && x.AvailableInCurrentCountry(languageManager.ISORegionCode))
                    .ToList();

                int itemsInRow = 0;
                int rowIndex = 0;
                foreach (PurchaseItem purchaseItem in items)
                {
                    // Only a pack's first resource decides which tab lists it.
                    GameResourceConfig resource = purchaseItem.resources.First().resource;
                    // Once every row is used, further matching items are not shown; with 2 rows
                    // and 3 per row, at most 6 appear.
                    if (resource != null && resource.id == resourceId && rows.Length > rowIndex)
                    {
                        Transform row = rows[rowIndex];
                        IConsumableItem itemView;
                        // Energy-type resources get the energy item widget; every other type gets
                        // the generic one.
                        if (resource.type == GameResourceType.Energy)
                        {
                            itemView = widgetManager.Show<StoreResourcePurchaseItemEnergy>(row, false, false, false, false);
                        }
                        else
                        {
                            itemView = widgetManager.Show<StoreResourcePurchaseItem2>(row, false, false, false, false);
                        }
                        itemView.SetData(purchaseItem);
                        itemView.onPurchaseSelected += HandlerOnPurchaseItemSelected;
                        resourcePurchaseItems.Add(itemView);

                        itemsInRow++;
                        // With maxItemsPerRow 3, the first three matching items go into rows[0]
                        // and the fourth starts rows[1].
                        if (itemsInRow >= maxItemsPerRow)
                        {
                            rowIndex++;
                            itemsInRow = 0;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure while building is logged, and whatever was built up to that point
                // stays in place.
                string message = string.Format("error while opening store - {0} - {1}", e.Message, e.StackTrace);
                logger.LogError("StoreView2", message);
            }
        }

        void HandlerOnPurchaseComplete(PurchaseItem item)
        {
            // Closes the store popup once the provider reports a completed purchase.
            popUpManager.Hide<IStoreView>();
        }

        void HandlerOnPurchaseItemSelected(IConsumableItem item)
        {
            // Only one selection per guard window passes; UpdateCoroutine reopens the window about
            // a second later.
            if (!isPurchasing)
            {
                isPurchasing = true;
                HandlerOnPurchaseItemSelectedAfterCheckingPriceModel(item);
            }
        }

        void HandlerOnPurchaseItemSelectedAfterCheckingPriceModel(IConsumableItem item)
        {
            PurchaseItem purchaseConfig = item.PurchaseItem;

            // Real-money purchases require loaded prices; otherwise an exception is thrown to the
            // caller.
            if (purchaseConfig.currencyType == CurrencyType.RealMoney && !priceModel.IsReady)
            {
                throw new Exception("price model not ready");
            }

            // If the item can be bought and no purchase is pending, internal purchases ask for
            // confirmation first and others go straight to PurchaseProduct. While a purchase is
            // pending, the selection does nothing.
            if (storeProvider.CanBePurchased(purchaseConfig))
            {
                if (!storeProvider.PurchaseInProgress)
                {
                    if (storeProvider.CanBuyInternaly(purchaseConfig))
                    {
                        var confirmPopup = popUpManager.Show<ConfirmPopup>(null, true, false, false, true);
                        // The item name and price are placed into the localized placeholders. The
                        // purchase runs only when the confirm popup invokes its action.
                        string title = localization.Get("confirmpopup.buyenergy.title", new KeyValuePair<string, string>[]
                        {
                            new KeyValuePair<string, string>("{NAME}", purchaseConfig.itemName)
                        });
                        string message = localization.Get("confirmpopup.buyenergy.message", new KeyValuePair<string, string>[]
                        {
                            new KeyValuePair<string, string>("{ENERGY}", purchaseConfig.itemName),
                            new KeyValuePair<string, string>("{PRICE}", purchaseConfig.price.ToString())
                        });
                        confirmPopup.SetData(title, message, () => storeProvider.PurchaseProduct(purchaseConfig), null);
                    }
                    else
                    {
                        storeProvider.PurchaseProduct(purchaseConfig);
                    }
                }
            }
            else if (purchaseConfig != null && purchaseConfig.currencyType == CurrencyType.SoftCurrency)
            {
                viewUtil.ShowOutOfEnergyPopup(GameResourceEnum.Cash);
            }
            else if (purchaseConfig != null && purchaseConfig.currencyType == CurrencyType.HardCurrency)
            {
                viewUtil.ShowOutOfEnergyPopup(GameResourceEnum.Diamonds);
            }
            else
            {
                viewUtil.ShowStorePopup();
            }
        }
    }
}
