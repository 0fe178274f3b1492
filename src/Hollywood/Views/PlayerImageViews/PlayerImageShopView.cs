/*
 * A shop panel that lists purchasable player-image items of one item type at the current location,
 * previews the chosen item on a pin and buys it through the store. SetItemAndLocation binds the
 * item type and the preview pin, then DrawItems rebuilds the item widgets from config; DrawItems
 * also reruns whenever the player-image model changes. Selecting a widget previews it on the pin,
 * selects it at once if it is already owned, and sets the buy button's state and label. BuyImage
 * subscribes to store purchase events before starting a purchase; a failure always unsubscribes,
 * and a completion unsubscribes only when it matches the current selection. The bound pin is made
 * non-interactable while bound and is reset when it is replaced or the view is uninitialised.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Hollywood.Views;
using Hollywood.Configs;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.PlayerImageSystem;
using FenbeVex.Game.PlayerImageSystem.Models;
using Hollywood.Views.HeaderViews;
using FenbeVex.Controller;
using FenbeVex.Enums;
using FenbeVex.Localization;
using FenbeVex.Store;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using FenbeVex.Controllers.Commands;
using FenbeVex.Core.UI;
using FenbeVex.IoC;
using FenbeVex.LocationSystem;
using FenbeVex.ResourcesEngine;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


namespace Hollywood.Views.PlayerImageViews
{
    public class PlayerImageShopView : UIView
    {
        [SerializeField] private StandardText titleText;
        [SerializeField] private Sprite defaultItemTypeSprite;
        [SerializeField] private Button buyButton;
        [SerializeField] private StandardText buyButtonText;
        [SerializeField] private Button closeButton;
        [SerializeField] private Transform itemContainer;
        [SerializeField] private ToggleGroup toggleGroup;
        [SerializeField] private RectTransform itemsPanel;
        [SerializeField] private RectTransform nothingSelectedPanel;

        [Inject] private GlobalViewModel globalViewModel;
        [Inject] private PopUpManager popupManager;
        [Inject] private ICommandExecutor commandExecutor;
        [Inject] private IWidgetManager widgetManager;
        [Inject] private IStoreProvider storeProvider;
        [Inject] private PlayerImageModel playerImageModel;
        [Inject] private LocationModel locationModel;
        [Inject] private IResourceUtils resUtils;
        [Inject] private IResourceManager resourceManager;
        [Inject] private ViewUtil viewUtil;
        [Inject] private Config config;
        [Inject] private ILocalizationManager localization;

        /// <summary>
        /// Pin that previews the selected item. SetItemAndLocation makes it non-interactable while
        /// bound and restores the previous one when it is replaced.
        /// </summary>
        private PlayerImagePin playerImagePin;
        /// <summary>
        /// Widgets created by DrawItems, appended on every draw and exposed through ShopItems.
        /// </summary>
        private IList<IPlayerImageShopItem> shopItems;

        /// <summary>
        /// Subscriptions go straight to the close button's onClick, so the view keeps no handler
        /// list of its own.
        /// </summary>
        public event UnityAction onButtonClose
        {
            add => closeButton.onClick.AddListener(value);
            remove => closeButton.onClick.RemoveListener(value);
        }

        /// <summary>
        /// Config of the last widget chosen in HandlerOnSelected; BuyImage buys it and
        /// OnItemPurchaseComplete compares against it by reference.
        /// </summary>
        public PurchaseItem selectedItem { get; private set; }
        /// <summary>
        /// Null or empty means nothing is selected; GetItemsList filters on this value.
        /// </summary>
        public string itemType { get; private set; }

        public IList<IPlayerImageShopItem> ShopItems
        {
            get { return shopItems; }
        }

        public Button BuyButton
        {
            get { return buyButton; }
        }


        /// <summary>
        /// The buy button stays disabled until a selection enables it. DrawItems is subscribed so
        /// ownership changes redraw the list, and Uninit removes that subscription.
        /// </summary>
        public override void Init()
        {
            base.Init();
            buyButton.onClick.AddListener(BuyImage);
            buyButton.interactable = false;
            shopItems = new List<IPlayerImageShopItem>();
            itemType = null;
            playerImageModel.OnChanged += DrawItems;
        }

        /// <summary>
        /// Undoes Init's buy listener and model subscription, and resets the bound pin, if any,
        /// before the view goes away.
        /// </summary>
        public override void Uninit()
        {
            base.Uninit();
            buyButton.onClick.RemoveAllListeners();
            if (playerImagePin != null)
            {
                playerImagePin.ResetToSelectedFurnitureItem();
            }

            playerImageModel.OnChanged -= DrawItems;
        }

        public override void UpdateWidgets()
        {
            base.UpdateWidgets();
            itemContainer.RemoveChildren();
        }

        /// <summary>
        /// After clearing, adds one unlocked and one locked item widget so that both layouts are
        /// present in the container.
        /// </summary>
        public override void EditorUpdateWidgets()
        {
            UpdateWidgets();
            base.EditorUpdateWidgets();
            widgetManager.Add<PlayerImageShopItemView>(itemContainer);
            widgetManager.Add<PlayerImageShopItemLockedView>(itemContainer);
        }

        /// <summary>
        /// The old pin is restored before the new one is stored; if the order were swapped, the
        /// previous pin would stay non-interactable. The buy button is hidden until an item is
        /// selected.
        /// </summary>
        public void SetItemAndLocation(string itemType, PlayerImagePin playerImagePin)
        {
            buyButton.gameObject.SetActive(false);

            if (this.playerImagePin != null)
            {
                this.playerImagePin.Interactable = true;
                this.playerImagePin.ResetToSelectedFurnitureItem();
            }

            if (playerImagePin != null)
            {
                playerImagePin.Interactable = false;
            }

            this.playerImagePin = playerImagePin;
            this.itemType = itemType;

            // A null or empty type shows the nothing-selected panel and returns before drawing or
            // the tutorial dispatch.
            var nothingSelected = string.IsNullOrEmpty(itemType);
            nothingSelectedPanel.gameObject.SetActive(nothingSelected);
            itemsPanel.gameObject.SetActive(!nothingSelected);
            if (nothingSelected)
            {
                //image type is not set (nothing selected)
                return;
            }

            // The item type string doubles as the title's text key.
            titleText.TextKey = itemType;
            DrawItems();

            globalViewModel.DispatchOnUpdateTutorial();
        }


        /// <summary>
        /// Clears the container, then adds one widget per filtered and sorted item. Locked rows get
        /// the locked view with the first unmet requirement. Every widget joins toggleGroup so that
        /// only one is toggled on.
        /// </summary>
        private void DrawItems()
        {
            itemContainer.RemoveChildren();

            var filteredItems = GetItemsList(itemType);

            foreach (var itemTuple in filteredItems)
            {
                IPlayerImageShopItem item;
                if (!itemTuple.locked)
                {
                    item = widgetManager.Add<PlayerImageShopItemView>(itemContainer);
                }
                else
                {
                    var lockedItem = widgetManager.Add<PlayerImageShopItemLockedView>(itemContainer);
                    lockedItem.Requirement = itemTuple.requirement;
                    item = lockedItem;
                }

                item.Config = itemTuple.purchaseItem;
                item.OnSelected += HandlerOnSelected;
                item.toggle.group = toggleGroup;
                shopItems.Add(item);
            }
        }

        /// <summary>
        /// Only the first playerImageItems entry is used. For an owned item the label is "Already
        /// bought", the button is disabled, and the selection command runs. An unowned item with
        /// all requirements met gets an enabled "Buy". Any unmet requirement gives a disabled
        /// "Locked".
        /// </summary>
        private void HandlerOnSelected(IPlayerImageShopItem item)
        {
            buyButton.gameObject.SetActive(true);
            selectedItem = item.Config;

            var playerImageItem = selectedItem.playerImageItems.First();
            var homeConfig = playerImageItem.item;
            var alreadyBought = playerImageModel.ContainsItem(homeConfig);

            var requirements = GetRequirementsNotMetForItem(item.Config);
            var notMetRequirements = requirements != null;
            var shouldAvailableItem = !alreadyBought && !notMetRequirements;

            
            if (alreadyBought)
            {
                var command = new SelectPlayerImageItemCommand(
                    locationModel.CurrentLocationConfig, 
                    homeConfig.ItemType, 
                    homeConfig, 
                    playerImageModel
                );
                commandExecutor.Execute(command);
            }

            //show player image on pin
            var sprite = homeConfig.GetSprite(resourceManager);
            // A material is loaded only when the config has no sprite.
            var material =
                sprite == null ? homeConfig.GetMaterial(resourceManager) : null;
            var nativeSize = homeConfig.nativeSize;
            playerImagePin.SetFurnitureSprite(sprite, homeConfig.offsetX, homeConfig.offsetY, material, nativeSize);
            playerImagePin.PlayAnimation();

            buyButton.interactable = shouldAvailableItem;
            buyButtonText.text =
                alreadyBought ? "Already bought" :
                shouldAvailableItem ? "Buy" :
                "Locked";
            globalViewModel.DispatchOnUpdateTutorial();
        }

        /// <summary>
        /// If the item can be purchased, the handlers are attached before PurchaseProduct, so an
        /// immediate completion still reaches them. If a purchase is already in progress, nothing
        /// happens. Otherwise soft currency opens the out-of-cash popup and hard currency opens the
        /// out-of-diamonds popup. A falsy selectedItem or any other currency opens the store popup.
        /// </summary>
        private void BuyImage()
        {
            if (storeProvider.CanBePurchased(selectedItem))
            {
                if (!storeProvider.PurchaseInProgress)
                {
                    storeProvider.onPurchaseComplete += OnItemPurchaseComplete;
                    storeProvider.onPurchaseFailed += OnPurchaseFailed;
                    storeProvider.PurchaseProduct(selectedItem);
                }
            }
            else if (selectedItem &&
                     selectedItem.currencyType == CurrencyType.SoftCurrency)
            {
                var popup = popupManager.Show<OutOfResourcePopup>();
                popup.InitView(GameResourceEnum.Cash);
            }
            else if (selectedItem &&
                     selectedItem.currencyType == CurrencyType.HardCurrency)
            {
                var popup = popupManager.Show<OutOfResourcePopup>();
                popup.InitView(GameResourceEnum.Diamonds);
            }
            else
            {
                viewUtil.ShowStorePopup();
            }
        }

        private void RemovePurchaseListeners()
        {
            storeProvider.onPurchaseComplete -= OnItemPurchaseComplete;
            storeProvider.onPurchaseFailed -= OnPurchaseFailed;
        }

        /// <summary>
        /// Dropping the listeners lets the next BuyImage subscribe again without doubling the
        /// handlers.
        /// </summary>
        private void OnPurchaseFailed(PurchaseItem item, string msg)
        {
            RemovePurchaseListeners();
        }

        /// <summary>
        /// Only a completion for the current selection is handled. It marks the item as bought,
        /// selects it through the command, and then unsubscribes.
        /// </summary>
        private void OnItemPurchaseComplete(PurchaseItem purchaseItem)
        {
            if (purchaseItem == selectedItem)
            {
                buyButton.interactable = false;
                buyButtonText.text = "Already bought";
                var playerImageItem = purchaseItem.playerImageItems.First();
                var homeConfig = playerImageItem.item;

                var command = new SelectPlayerImageItemCommand(
                    locationModel.CurrentLocationConfig, 
                    homeConfig.ItemType, 
                    homeConfig, 
                    playerImageModel
                );
                commandExecutor.Execute(command);

                RemovePurchaseListeners();
            }
        }

        /// <summary>
        /// Removes the view through the widget manager instead of using the base hide behaviour.
        /// </summary>
        public override void Hide()
        {
            widgetManager.Remove(this);
        }

        /// <summary>
        /// An entry is kept only when the first image item's config is non-null, its type matches,
        /// and its location is the current one. Sorting goes by state, then by the locked
        /// requirement value ascending, then by localized description. Example: A owned, B locked
        /// needing 10, C locked needing 5, D available gives A, D, C, B.
        /// </summary>
        private IEnumerable<PlayerImageItem> GetItemsList(string itemType)
        {
            var homeItems = new List<PlayerImageItem>();
            foreach (var purchaseItem in config.PlayerImagePurchasableItems)
            {
                var imageItem = purchaseItem.playerImageItems.First();
                var homeConfig = imageItem.item;
                if (homeConfig == null || homeConfig.ItemType != itemType ||
                    homeConfig.location != locationModel.CurrentLocationConfig)
                {
                    continue;
                }

                var requirements = GetRequirementsNotMetForItem(purchaseItem);
                var notMetRequirements = requirements != null;
                // Only the first unmet requirement is kept for display on the locked widget.
                var requirement = notMetRequirements ? requirements.First() : null;
                var alreadyBought = playerImageModel.ContainsItem(homeConfig);

                homeItems.Add(new PlayerImageItem
                {
                    purchaseItem = purchaseItem,
                    description = localization[purchaseItem.description],
                    locked = notMetRequirements,
                    purchased = alreadyBought,
                    requirement = requirement
                });
            }

            var sortedByPurchased = homeItems.OrderBy(x => ByState(x));
            var sortedByRequirementsValue = sortedByPurchased.ThenBy(x =>
                x.locked
                    ? x.requirement.value
                    : 0);
            var sortedByDescription = sortedByRequirementsValue.ThenBy(x => x.description);
            return sortedByDescription;
        }

        /// <summary>
        /// Returns 0 for purchased, 1 for available and 2 for locked; purchased wins even when
        /// requirements are unmet.
        /// </summary>
        private int ByState(PlayerImageItem item)
        {
            return item.purchased ? 0 : (!item.locked ? 1 : 2);
        }

        /// <summary>
        /// Per-row data that GetItemsList builds, sorts and hands to DrawItems.
        /// </summary>
        private class PlayerImageItem
        {
            public PurchaseItem purchaseItem;
            public string description;
            public bool locked;
            public bool purchased;
            public PurchaseItemRequirement requirement;
        }

        /// <summary>
        /// Returns null rather than an empty list when nothing is unmet, because callers test for
        /// != null. A requirement is unmet when the current resource value is below the required
        /// value, for example 3 against 5; equal values count as met.
        /// </summary>
        private IList<PurchaseItemRequirement> GetRequirementsNotMetForItem(PurchaseItem item)
        {
            if (item.requirements == null)
            {
                return null;
            }

            var list = item.requirements.FindAll(x => resUtils.GetValue(x.config) < x.value);
            var result = new List<PurchaseItemRequirement>(list);

            if (result.Count == 0)
            {
                return null;
            }

            return result;
        }
    }
}
