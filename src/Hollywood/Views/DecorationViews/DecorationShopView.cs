/*
 * Runs a decoration shop panel that lists the items for one item type at a chosen location pin and
 * lets the player preview, select and buy them. SetItemAndLocation goes through
 * TryToEscapeTheMenu, which asks about buying an unpurchased selection first. It then calls
 * SetItemAndLocationInternal, which restores the old pin, moves the camera and has DrawItems
 * rebuild the buttons from decorationStoreModel. Clicking a button runs HandlerOnSelected, which
 * previews the item on the pin and applies it at once if the player already owns it. BuyImage
 * starts a store purchase, and OnItemPurchaseComplete marks the item bought and applies it. The
 * selection lives in decorationStoreModel rather than in this view; Init subscribes DrawItems to
 * player image changes and Uninit removes that subscription, so the two must be paired.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Hollywood.Views;
using Hollywood.Configs;
using Hollywood.Models;
using Hollywood.Views.CareerViews;
using Hollywood.Views.HeaderViews;
using Hollywood.Views.PlayerImageViews;
using Hollywood.Views.VisualEffects;
using FenbeVex.Audio;
using FenbeVex.CheckpointSystem;
using FenbeVex.Controller;
using FenbeVex.Controllers.Commands;
using FenbeVex.Core.UI;
using FenbeVex.Enums;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.Clothes;
using FenbeVex.Game.PlayerImageSystem;
using FenbeVex.Game.PlayerImageSystem.Models;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.ResourcesEngine;
using FenbeVex.SceneSystem;
using FenbeVex.Store;
using FenbeVex.UI;
using FenbeVex.Utilities;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.DecorationViews
{
    public class DecorationShopView : UIView
    {

        [SerializeField] private StandardText titleText;
        [SerializeField] private Sprite defaultItemTypeSprite;
        [SerializeField] private StandardText buyButtonText;
        [SerializeField] private Button closeButton;
        [SerializeField] private Transform itemContainer;
        [SerializeField] private ToggleGroup toggleGroup;
        [SerializeField] private RectTransform itemsPanel;
        [SerializeField] private RectTransform nothingSelectedPanel;
        [SerializeField] private StandardText nothingSelectedText;
        [SerializeField] private Image nothingSelectedImage;
        [SerializeField] private Sprite nothingSelectedDefaultImage;
        [SerializeField] private Sprite nothingSelectedImageOffice;
        [SerializeField] private DecorationStoreItemView buttonTemplate;

        [SerializeField] private CareerGearFollowerInfoPanel careerInfoPanel;

        /// <summary>
        /// Raised only through TryToEscapeTheMenu when the close button is pressed, so it fires
        /// after any pending purchase question is settled, or not at all if the player chooses to
        /// go back.
        /// </summary>
        public event Action onButtonClose;

        /// <summary>
        /// Holds the most recently shown confirmation; its position is where the player-image
        /// reward animation starts in TryToEscapeTheMenu and BuyImage.
        /// </summary>
        private DecorationConfirmView popup;
        /// <summary>
        /// Created on the first ShowInfoPanel call in home-office mode, parented to the world
        /// canvas, and reused on later calls.
        /// </summary>
        private CareerDecoInfoPanel infoPanel;
        
        /// <summary>
        /// Reads the shared model, so any call to decorationStoreModel.SelectItem, here or
        /// elsewhere, changes what this view treats as selected.
        /// </summary>
        public DecorationStoreItem selectedItem => decorationStoreModel.SelectedItem;

        /// <summary>
        /// Replaced with a new list on each DrawItems call, pairing every spawned button with its
        /// item; the tutorial is notified after each replacement.
        /// </summary>
        public IList<DecorationsShopTutorialItem> ShopItems { get; private set; }

        [Inject] private IStoreHelper storeHelper;
        [Inject] private IStoreProvider storeProvider;
        [Inject] private GlobalModel globalModel;
        [Inject] private IResourceUtils resUtils;
        [Inject] private Config globalConfig;
        [Inject] private PopUpManager popupManager;
        [Inject] private IWidgetManager widgetManager;
        [Inject] private ICommandExecutor commandExecutor;
        [Inject] private IResourceManager resourceManager;
        [Inject] private ViewUtil viewUtil;
        [Inject] private GlobalViewModel globalViewModel;
        [Inject] private ILocalizationManager localization;
        [Inject] private IDecorationStoreModel decorationStoreModel;
        [Inject] private AudioManager audioManager;
        [Inject] private IVisualEffectsMediator visualEffectsMediator;
        [Inject] private Config config;
        
        [Inject] private WorldUICanvasView worldCanvas;
        [Inject] private ICameraManager cameraManager;

        //state
        private PlayerImagePin selectedPlayerImagePin;
        /// <summary>
        /// Null until a location is set. A null or empty value shows the nothing-selected panel;
        /// otherwise it serves as the title's text key and as the filter passed to GetItemsList.
        /// </summary>
        public string itemType { get; private set; }

        private PlayerImageModel playerImageModel;
        /// <summary>
        /// Set on the first close click and never cleared.
        /// </summary>
        private bool doneClicked;

        public bool DoneClicked => doneClicked;

        public override void Init()
        {
            base.Init();

            playerImageModel = globalModel.playerImage;

            ShopItems = new List<DecorationsShopTutorialItem>();

            itemType = null;

            // Home-office mode uses the gear texts, and every other mode uses the furniture texts.
            titleText.TextKey = !decorationStoreModel.IsHomeOffice
                ? "decoration.shop.furniture.title"
                : "decoration.shop.gear.title";
            nothingSelectedText.TextKey = !decorationStoreModel.IsHomeOffice
                ? "decoration.shop.furniture.nothingselected"
                : "decoration.shop.gear.nothingselected";
            if (decorationStoreModel.IsHomeOffice)
            {
                // Injected before Show so the panel's dependencies are filled when it first draws.
                careerInfoPanel.InjectMono();
                careerInfoPanel.Show();
            }
            else
            {
                careerInfoPanel.Hide();
            }

            // Every change to the player image model, such as the select commands issued below,
            // rebuilds the whole item list.
            playerImageModel.OnChanged += DrawItems;

            closeButton.onClick.AddListener(() =>
            {
                // Set before the escape attempt, so it stays true even if the player then picks go
                // back in the confirmation and remains in the shop.
                doneClicked = true;
                TryToEscapeTheMenu(onButtonClose);
            });
        }

        public Button DoneButton
        {
            get { return closeButton; }
        }

        public override void Uninit()
        {
            base.Uninit();
            // Undoes any unbought preview on the pin and hides the career info panel before the
            // model subscription is dropped.
            if (selectedPlayerImagePin != null)
            {
                selectedPlayerImagePin.ResetToSelectedFurnitureItem();
                HideInfoPanel();
            }

            playerImageModel.OnChanged -= DrawItems;
        }

        public override void UpdateWidgets()
        {
            base.UpdateWidgets();
            // Destroys all spawned item buttons; DrawItems creates them again.
            itemContainer.RemoveChildren();
        }

        public override void EditorUpdateWidgets()
        {
            UpdateWidgets();
            base.EditorUpdateWidgets();
            // Adds one unlocked and one locked sample widget so the layout can be viewed in the
            // editor.
            widgetManager.Show<PlayerImageShopItemView>(itemContainer);
            widgetManager.Show<PlayerImageShopItemLockedView>(itemContainer);
        }
        
        public void SetItemAndLocation(string itemType, PlayerImagePin playerImagePin)
        {
            // Switching location uses the same guard as closing, so an unpurchased selection
            // triggers the buy prompt before the switch happens.
            TryToEscapeTheMenu(() => SetItemAndLocationInternal(itemType,playerImagePin));
        }

        /// <summary>
        /// With no selection, or a selection already bought, the action runs at once. Otherwise the
        /// confirmation offers three choices. Discard runs the action and leaves the item unbought.
        /// Go back is null, so nothing happens. Buy runs the action 1.8 seconds later, but only if
        /// BuyImage started a purchase; when the player cannot afford the item, or a purchase is
        /// already running, the shop stays open.
        /// </summary>
        private void TryToEscapeTheMenu(Action userAggreed)
        {
            if (selectedItem == null || selectedItem.StoreItem.Purchased)
            {
                userAggreed.Dispatch();
                return;
            }

            BuyDecorationConfirmation(selectedItem,
                () => { userAggreed.Dispatch(); 
                },
                null,
                () =>
                {
                    if (BuyImage())
                    {
                        CoroutineExecutor.StartCoroutine(DelayedEscapeMenu(userAggreed));
                        if (selectedItem.StoreItem.ItemConfig.PlayerImageBonus > 0)
                            visualEffectsMediator.AnimateResourceReward(config.GameResources.GetGameResource(GameResourceEnum.PlayerImage), popup.transform.position);
                    }
                
                });
        }

        private IEnumerator DelayedEscapeMenu(Action userAggreed)
        {
            // WaitForSeconds counts scaled game time, so a changed Time.timeScale stretches or
            // shortens this delay.
            yield return new WaitForSeconds(1.8f);
            userAggreed.Dispatch();
        }

        private void SetItemAndLocationInternal(string itemType, PlayerImagePin playerImagePin)
        {
            // Clears the selection first so the old location's item is not carried over to the new
            // pin.
            decorationStoreModel.SelectItem(null);
            
            // The previous pin becomes clickable again and drops its preview.
            if (selectedPlayerImagePin != null)
            {
                selectedPlayerImagePin.Interactable = true;
                selectedPlayerImagePin.ResetToSelectedFurnitureItem();
                HideInfoPanel();
            }

            if (playerImagePin != null)
            {
                // The pin whose shop is open cannot be clicked while it is the active location.
                playerImagePin.Interactable = false;
            }

            selectedPlayerImagePin = playerImagePin;

            this.itemType = itemType;

            if (selectedPlayerImagePin != null)
            {
                var position = selectedPlayerImagePin.transform.position;
                // The camera's target x is the pin's x plus its offset; for example, a pin at x =
                // 4 with cameraFocusOffset = -1.5 tweens the camera to 2.5.
                var newFocusOnPosition = position.x + selectedPlayerImagePin.cameraFocusOffset;
                cameraManager.TweenCameraTo(newFocusOnPosition, false);
            }

            var isEmpty = string.IsNullOrEmpty(itemType);

            nothingSelectedImage.sprite = !decorationStoreModel.IsHomeOffice
                ? nothingSelectedDefaultImage
                : nothingSelectedImageOffice;
            nothingSelectedPanel.gameObject.SetActive(isEmpty);
            itemsPanel.gameObject.SetActive(!isEmpty);
            // Empty types stop here, so the title keeps its Init text and the item list is not
            // rebuilt.
            if (isEmpty)
                return;

            // The item type string is used directly as the title's localization key.
            titleText.TextKey = itemType;

            DrawItems();
        }

        /// <summary>
        /// Rebuilds the list from scratch on every call. Each button's click handler captures its
        /// own item, since a foreach variable is fresh for each pass in C# 5 and later. New-item
        /// checkpoints are recorded after all buttons exist, and the tutorial is notified last.
        /// </summary>
        private void DrawItems()
        {
            itemContainer.RemoveChildren();


            var items = decorationStoreModel.GetItemsList(itemType);

            var list = new List<DecorationsShopTutorialItem>();

            foreach (var item in items)
            {
                var button = Instantiate(buttonTemplate, itemContainer);
                button.InjectMono();
                button.SetData(item);
                button.OnClick += () => HandlerOnSelected(item);
                
                list.Add(new DecorationsShopTutorialItem { buttonView = button, item = item });
            }

            UpdateCheckpoints(items);

            ShopItems = list;
            globalViewModel.DispatchOnUpdateTutorial();
        }

        /// <summary>
        /// A second click on the item that is already selected (same Config) opens the buy
        /// confirmation when that item is unpurchased. Otherwise the item becomes the selection. An
        /// owned item is applied to the location through a command, while an unowned one is only
        /// previewed on the pin. Either way the list is redrawn so outlines and ribbons follow the
        /// new selection.
        /// </summary>
        private void HandlerOnSelected(DecorationStoreItem storeItem)
        {
            audioManager.PlaySound(audioManager.Config.clickSound);
            if (selectedItem != null &&
                selectedItem.StoreItem.Config == storeItem.StoreItem.Config &&
                !storeItem.StoreItem.Purchased)
            {
                // The result of BuyImage is ignored here, so a failed attempt only shows its
                // out-of-resource or store popup.
                SimpleConfirmation(storeItem, null, () => { BuyImage(); }); // buy
                return;
            }

            decorationStoreModel.SelectItem(storeItem);

            var imageItem = selectedItem.StoreItem.ImageItem;
            var item = imageItem.item;

            var isUnlocked = playerImageModel.ContainsItem(item);
            if (isUnlocked)
            {
                var command =  new SelectPlayerImageItemCommand(decorationStoreModel.CurrentLocation,item.ItemType, item, globalModel.playerImage);
                commandExecutor.Execute(command);
            }

            selectedPlayerImagePin.ShowSelectedHomeItem(item);
            ShowInfoPanel(selectedPlayerImagePin, item);
            selectedPlayerImagePin.PlayAnimation();
            globalViewModel.DispatchOnUpdateTutorial();
            DrawItems();
        }

        /// <summary>
        /// Returns true only when a purchase was started. If the item can be bought but another
        /// purchase is in progress, it returns false and shows nothing. If the item cannot be
        /// bought, it shows the cash popup for soft currency or the diamonds popup for hard
        /// currency, and the general store popup when the config is missing or uses another
        /// currency.
        /// </summary>
        private bool BuyImage()
        {
            var purchaseItem = selectedItem.StoreItem.Config;
            var canBePurchased = storeProvider.CanBePurchased(purchaseItem);

            if (canBePurchased)
            {
                if (!storeProvider.PurchaseInProgress)
                {
                    // The listeners are attached before PurchaseProduct is called, so a result
                    // raised during that call is still handled.
                    storeProvider.onPurchaseComplete += OnItemPurchaseComplete;
                    storeProvider.onPurchaseFailed += OnPurchaseFailed;
                    storeProvider.PurchaseProduct(purchaseItem);

                    decorationStoreModel.SelectItem(selectedItem);

                    if (selectedItem.StoreItem.ItemConfig.PlayerImageBonus > 0)
                        visualEffectsMediator.AnimateResourceReward(config.GameResources.GetGameResource(GameResourceEnum.PlayerImage), popup.transform.position);
                    
                    return true;
                }
            }
            else
            {
                if (purchaseItem && purchaseItem.currencyType == CurrencyType.SoftCurrency)
                {
                    var popup = popupManager.Show<OutOfResourcePopup>();
                    popup.InitView(GameResourceEnum.Cash);
                }
                else if (purchaseItem && purchaseItem.currencyType == CurrencyType.HardCurrency)
                {
                    var popup = popupManager.Show<OutOfResourcePopup>();
                    popup.InitView(GameResourceEnum.Diamonds);
                }
                else
                {
                    viewUtil.ShowStorePopup();
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// Stores the popup in the field and subscribes the three callbacks to it; null callbacks
        /// are allowed, as TryToEscapeTheMenu passes one for go back.
        /// </summary>
        private void BuyDecorationConfirmation(DecorationStoreItem item,Action onDiscard, Action onGoBack, Action onBuy)
        {
            popup = popupManager.Show<DecorationConfirmView>();
            var data = GetConfirmItemData(item);
            popup.SetData(data);
            popup.OnBuy += onBuy;
            popup.OnGoBack += onGoBack;
            popup.OnDiscard += onDiscard;
        }

        private void SimpleConfirmation(DecorationStoreItem item,Action onDiscard, Action onBuy)
        {
            // Same popup, but with the discard button hidden and go back wired to onDiscard.
            popup = popupManager.Show<DecorationConfirmView>();
            var data = GetConfirmItemData(item);
            popup.SetData(data);
            popup.OnBuy += onBuy;
            popup.OnGoBack += onDiscard;
            popup.DiscardButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Soft-currency items put their price in softCurrencyCost, and every other currency puts
        /// it in hardCurrencyCost; for example, a 50-coin soft item gives softCurrencyCost 50 and
        /// leaves hardCurrencyCost at its default. Gear items fill both rewards from the first
        /// careerGearBonus entry (cash, then followers). All other items show only the status bonus
        /// with the player-image icon, and the second reward is set to zero with no sprite.
        /// </summary>
        private DecorationConfirmData GetConfirmItemData(DecorationStoreItem item)
        {
            var data = new DecorationConfirmData();

            if (item.StoreItem.Currency == CurrencyType.SoftCurrency)
            {
                data.softCurrencyCost = item.StoreItem.Price;
            }
            else
            {
                data.hardCurrencyCost = item.StoreItem.Price;
            }

            var playerImageItem = item.StoreItem.ItemConfig;

            if (playerImageItem.IsGearItem())
            {
                var cash = playerImageItem.careerGearBonus[0].CareerCashConfig;
                var follower = playerImageItem.careerGearBonus[0].CareerFollowerConfig;
                data.reward1Amount = playerImageItem.careerGearBonus[0].CareerCashBonus;
                data.reward1TextFormat = "+{0}";
                data.reward1Sprite = cash.sprite;

                data.reward2Amount = playerImageItem.careerGearBonus[0].CareerFollowerBonus;
                data.reward2TextFormat = "+{0}";
                data.reward2Sprite = follower.sprite;
                data.isGearItem = true;
                data.careerIcon = item.StoreItem.CareerIcon;
            }
            else
            {
                var playerImageSprite = config.GameResources.GetGameResource(GameResourceEnum.PlayerImage);

                data.reward1Amount = item.StoreItem.StatusBonus;
                data.reward1TextFormat = "+{0}";
                data.reward1Sprite = playerImageSprite.sprite;

                data.reward2Amount = 0;
                data.reward2TextFormat = "+{0}";
                data.reward2Sprite = null;
                data.isGearItem = false;
            }

            data.itemIcon = item.StoreItem.Thumbnail;
            data.resourceIcon = item.StoreItem.CurrencyIcon;
            return data;
        }

        /// <summary>
        /// Called both on failure and on a matching completion, so each purchase attempt leaves no
        /// handlers behind.
        /// </summary>
        private void RemovePurchaseListeners()
        {
            storeProvider.onPurchaseComplete -= OnItemPurchaseComplete;
            storeProvider.onPurchaseFailed -= OnPurchaseFailed;
        }

        private void OnPurchaseFailed(PurchaseItem item, string msg)
        {
            RemovePurchaseListeners();
        }
        
        private void OnItemPurchaseComplete(PurchaseItem purchaseItem)
        {
            // Completions for other products are ignored, and the listeners stay attached for this
            // item's own result.
            if(purchaseItem == selectedItem.StoreItem.Config)
            {
                selectedItem.StoreItem.Purchased = true;
                // Applies the first player-image item in the bought product to the current
                // location.
                var imageItem = purchaseItem.playerImageItems.First();
                var item = imageItem.item;
                var command =  new SelectPlayerImageItemCommand(decorationStoreModel.CurrentLocation,item.ItemType, item, globalModel.playerImage);
                commandExecutor.Execute(command);
                RemovePurchaseListeners();
            }
        }


        protected override void OnDestroy()
        {
            // Clears the shared selection so the model does not keep this view's choice after the
            // view is gone.
            decorationStoreModel.SelectItem(null);
            base.OnDestroy();
        }

        /// <summary>
        /// Collects the id of each newly unlocked item with the value 1 and sends them all in one
        /// command; for example, three items with two new ones give a single command with two
        /// pairs. No command is sent when none are new.
        /// </summary>
        private void UpdateCheckpoints(IEnumerable<DecorationStoreItem> items)
        {
            var checkpointList = new List<KeyValuePair<string, int>>();
            items.ForEach(item =>
            {
                if (item.StoreItem.NewUnlockedItem)
                {
                    var checkpointItem = new KeyValuePair<string, int>(item.StoreItem.ItemConfig.id, 1);
                    checkpointList.Add(checkpointItem);
                }
            });

            if (checkpointList.Count > 0)
            {
                commandExecutor.Execute(new UpdateCheckpointCommand(checkpointList.ToArray()));
            }
        }

        private void ShowInfoPanel(PlayerImagePin selectedPlayerImagePin,HomeItemConfig playerImageItem)
        {
            // Shown only in home-office mode; elsewhere the call does nothing.
            if (decorationStoreModel.IsHomeOffice)
            {
                if (infoPanel == null)
                {
                    infoPanel = widgetManager.Show<CareerDecoInfoPanel>(worldCanvas.transform);
                    infoPanel.Inject();
                }
                
                infoPanel.Init(selectedPlayerImagePin, playerImageItem);
                // Scaled to 0.6 on every show because the panel lives on the world-space canvas.
                infoPanel.transform.localScale = Vector3.one*0.6f;
                infoPanel.Show();
            }
        }

        private void HideInfoPanel()
        {
            if (infoPanel != null)
            {
                infoPanel.Hide();
            }
        }
    }
}
