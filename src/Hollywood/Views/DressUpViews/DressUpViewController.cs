/*
 * Runs a dress-up screen. Init connects the view's user events, the dress-up model, the clothes
 * store model and resource updates to handlers, then draws the character, store, resources and
 * checkpoints once. A click on an item or colour first tries it on and records it as selected. A
 * second click on the same unpurchased entry opens a buy confirmation popup, and that popup's buy
 * callback makes the purchase. Purchases, removals and cancels reset the shared selectedItemName
 * and selectedColorName. Dispose runs when the view finishes hiding and undoes the subscriptions,
 * while OnBuyColor and OnBuyResource report purchase requests and results to the owner.
 */
using System;
using System.Collections.Generic;
using Hollywood.Configs;
using Hollywood.Views.CoopQuestViews;
using Hollywood.Views.VisualEffects;
using FenbeVex.Audio;
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.Controls.ListView;
using FenbeVex.Core.UI;
using FenbeVex.CheckpointSystem;
using FenbeVex.Game.Characters;
using FenbeVex.Game.Clothes;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex.Store;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Events;
using FenbeVex.Utilities;
using FenbeVex.Enums;
using UnityEngine; 

namespace Hollywood.Views.DressUpViews {

    public class DressUpViewController : Injectable {

        /// <summary>
        /// Subscriptions pass straight to the current view's done button event, so OnDone must only
        /// be subscribed after Init has set view; the controller keeps no delegate list of its own
        /// for it.
        /// </summary>
        public event Action OnDone {
            add { view.OnDoneButton += value; }
            remove { view.OnDoneButton -= value; }
        }

        public event Action OnCancel;
        public event Action<GameResourceEnum> OnBuyResource;
        public event Action<ColorConfig> OnBuyColor;

        [Inject] IClothesStoreModel clothesStoreModel;
        [Inject] IWearRandomClothes randomClothes;
        [Inject] IGameResourcesViewModel resourcesViewModel;
        [Inject] PopUpManager popupManager;
        [Inject] ICommandExecutor commandExecutor;
        [Inject] IEventManager eventManager;
        [Inject] Config config;
        [Inject] IVisualEffectsMediator visualEffectsMediator;
        [Inject] AudioManager audioManager;

        /// <summary>
        /// Set in Init and assigned again in UpdateResources from the popup manager's DressUpView.
        /// </summary>
        IDressUpView view;
        /// <summary>
        /// Name of the clothes item tried on by the last click; a second click on an item with this
        /// name, while it is unpurchased, starts a purchase instead of another try-on.
        /// </summary>
        protected string selectedItemName;

        /// <summary>
        /// Colour counterpart of selectedItemName, used the same way by OnColorClickedHandler.
        /// </summary>
        string selectedColorName;

        private IDressUpModel dressUpModel;
        private IMZListViewDataSource<DressUpStoreItem> storeViewModel;

        /// <summary>
        /// Fields are assigned before any subscription, because the handlers and the first update
        /// calls read them. Only Dispose unsubscribes, so calling Init twice without it would
        /// register every handler twice.
        /// </summary>
        public void Init(
            IDressUpModel dressUpModel,
            IMZListViewDataSource<DressUpStoreItem> storeViewModel,
            IDressUpView view) {
            this.dressUpModel = dressUpModel;
            this.storeViewModel = storeViewModel;
            this.view = view;

            // Dispose takes the popup that finished hiding, so teardown runs by itself when the
            // screen closes.
            view.OnHideComplete += Dispose;
            view.OnCategoryChanged += OnCategoryChangedHandler;
            view.OnSubcategoryChanged += OnSubcategoryChangedHandler;
            view.OnItemClicked += OnItemClickedHandler;
            view.OnItemRemoveClicked += OnItemRemoveClickedHandler;
            view.OnColorClicked += OnColorClickedHandler;
            view.OnPurchasedOnlyChanged += OnPurchasedOnlyChangedHandler;
            view.OnRandomizeClicked += OnRandomizeClickedHandler;
            view.OnCancelClicked += OnCancelClickedHandler;
            view.OnGiftClicked += OnGiftClickedHandler;
            view.OnBuySoftCurrencyClick += OnBuySoftCurrencyClickHandler;
            view.OnBuyHardCurrencyClick += OnBuyHardCurrencyClickHandler;
            dressUpModel.ClothesUpdated += UpdateCharacterView;
            clothesStoreModel.OnItemsUpdate += UpdateStore;
            resourcesViewModel.OnResourcesUpdate += UpdateResources;

            view.StoreDataSource = storeViewModel;
            eventManager.AddListener<GameResourceEvent>(GameResourceEventHandler);

            // Handlers only run when their events fire, so these calls draw the state that existed
            // before subscribing.
            UpdateCharacterView();
            UpdateStore();
            UpdateResources();
            UpdateCheckpoints();
        }

        /// <summary>
        /// Any GameResourceEvent, whatever its content, makes the store recompute its items.
        /// </summary>
        void GameResourceEventHandler(GameResourceEvent e) {
            clothesStoreModel.UpdateItems();
        }

        /// <summary>
        /// Overrides must call this base version. OnCancelClicked and OnGiftClicked are
        /// unsubscribed here too.
        /// </summary>
        protected virtual void Dispose(IPopUpView popupView) {
            // The hide handler is removed from the popup passed in, which is the object that
            // raised OnHideComplete.
            popupView.OnHideComplete -= Dispose;
            view.OnCategoryChanged -= OnCategoryChangedHandler;
            view.OnSubcategoryChanged -= OnSubcategoryChangedHandler;
            view.OnItemClicked -= OnItemClickedHandler;
            view.OnItemRemoveClicked -= OnItemRemoveClickedHandler;
            view.OnColorClicked -= OnColorClickedHandler;
            view.OnPurchasedOnlyChanged -= OnPurchasedOnlyChangedHandler;
            view.OnRandomizeClicked -= OnRandomizeClickedHandler;
            view.OnCancelClicked -= OnCancelClickedHandler;
            view.OnGiftClicked -= OnGiftClickedHandler;
            view.OnBuySoftCurrencyClick -= OnBuySoftCurrencyClickHandler;
            view.OnBuyHardCurrencyClick -= OnBuyHardCurrencyClickHandler;
            dressUpModel.ClothesUpdated -= UpdateCharacterView;
            clothesStoreModel.OnItemsUpdate -= UpdateStore;
            resourcesViewModel.OnResourcesUpdate -= UpdateResources;
            eventManager.RemoveListener<GameResourceEvent>(GameResourceEventHandler);

            // The data source is cleared and outside subscribers to the buy events are dropped, so
            // owners get no calls after the screen closes; OnDone lives on the view and is not
            // touched here.
            view.StoreDataSource = null;
            OnBuyResource = null;
            OnBuyColor = null;
        }

        /// <summary>
        /// Purchase completion from outside: the item is worn and the selection cleared, so the
        /// next click on it tries it on again instead of buying it again.
        /// </summary>
        public void ItemBought(ClothesConfig itemConfig) {
            dressUpModel.ReplaceClothes(itemConfig);
            selectedItemName = null;
            view.PlayPurchaseAnimation();
        }

        /// <summary>
        /// Runs on every ClothesUpdated. It pushes the worn clothes, adds each worn colour, then
        /// refreshes the store list so its entries follow the new outfit.
        /// </summary>
        private void UpdateCharacterView() {
            view.SetClothes(dressUpModel.Items);

            foreach (ColorConfig color in dressUpModel.Colors) {
                view.AddColor(color);
            }

            storeViewModel.Update();
        }

        /// <summary>
        /// Rebuilds the colour entries with their worn flags and refreshes the list. It then syncs
        /// the subcategory bar, colour panel visibility, the purchased-only toggle and the new-item
        /// mark of each category.
        /// </summary>
        private void UpdateStore() {
            IEnumerable<DressUpStoreColor> dressUpStoreColor = ToDressUpStoreColor(clothesStoreModel.Colors);
            view.SetColors(dressUpStoreColor);
            storeViewModel.Update();

            view.ShowSubcategories(clothesStoreModel.CurrentSubcategories, clothesStoreModel.Subcategory);
            view.ColorsPanelVisible = clothesStoreModel.hasColorsInCategory;
            view.ShowPurchasedOnly = clothesStoreModel.ShowPurchasedOnly;

            foreach (ClothesCategory clothesCategory in clothesStoreModel.AllCategories) {
                // While gifting, no category shows a new-item mark; otherwise a category shows one
                // only when the model reports new items in it.
                bool showNewItemMark = !clothesStoreModel.IsGifting && clothesStoreModel.IsThisCategoryHasNewItems(clothesCategory);
                view.SetCategoryState(clothesCategory, showNewItemMark);
            }
        }

        private void UpdateResources() {
            view = popupManager.Get<DressUpView>();
            view.ResourcesHUDShown = clothesStoreModel.ResourcesHUDShown;
            view.PlayerImageHUDShown = clothesStoreModel.PlayerImageHUDShown;
            view.StatusAmount = resourcesViewModel.StatusAmount;
            view.CashAmount = resourcesViewModel.CashAmount;
            view.DiamondsAmount = resourcesViewModel.DiamondAmount;
        }

        /// <summary>
        /// The category is set first so CurrentSubcategories reflects it, then checkpoints are
        /// recomputed for the items now listed.
        /// </summary>
        private void OnCategoryChangedHandler(ClothesCategory category) {
            clothesStoreModel.Category = category;
            view.ShowSubcategories(clothesStoreModel.CurrentSubcategories, clothesStoreModel.Subcategory);
            UpdateCheckpoints();
        }

        private void OnSubcategoryChangedHandler(ClothesSubcategory subcategory) {
            clothesStoreModel.Subcategory = subcategory;
            UpdateCheckpoints();
        }

        /// <summary>
        /// Collects the config id of each store item that is newly unlocked and not locked, each
        /// paired with 1, and sends them all in one command. For example, items A (new, unlocked),
        /// B (new, locked) and C (not new) send only (A.id, 1); an empty set sends nothing.
        /// </summary>
        private void UpdateCheckpoints() {
            List<KeyValuePair<string, int>> keyValues = new List<KeyValuePair<string, int>>();
            clothesStoreModel.Items.ForEach((ClothesStoreItem item) => {
                if (item.NewUnlockedItem && !item.Locked) {
                    KeyValuePair<string, int> keyValuePair = new KeyValuePair<string, int>(item.Config.id, 1);
                    keyValues.Add(keyValuePair);
                }
            });

            if (keyValues.Count > 0) {
                commandExecutor.Execute(new UpdateCheckpointCommand(keyValues.ToArray()), null);
            }
        }

        private void OnItemClickedHandler(DressUpStoreItem item) {
            string itemName = item.StoreItem.Config.name;

            // Only a repeat click on the selected, unpurchased item goes to purchase. A repeat
            // click on a purchased item wears it again. For example, clicking unpurchased hat H
            // twice tries it on, then opens the buy popup.
            if (selectedItemName == itemName && !item.StoreItem.Purchased) {
                ProcessItem(item);
            } else {
                dressUpModel.ReplaceClothes(item.StoreItem.Config);
                // The item's BuyAnimation is played on try-on as well.
                var wearAnimation = item.StoreItem.Config.BuyAnimation;
                view.PlayCharacterAnimation(wearAnimation);
                selectedItemName = itemName;
                UpdateStore();
            }
        }

        /// <summary>
        /// Override point for the second click. This version shows a confirmation with the price
        /// and status bonus, and acts only if PurchaseItem returns true. The reward effect starts
        /// at the position of the popup stored by the latest ShowBuyConfirmationPopup call.
        /// </summary>
        protected virtual void ProcessItem(DressUpStoreItem item) {
            ClothesConfig itemToPay = item.StoreItem.Config;
            var confirmItemData = GetConfirmItemDataClothing(itemToPay);

            ShowBuyConfirmationPopup(itemToPay.CurrencyType, itemToPay.Price, confirmItemData, () => {
                if (clothesStoreModel.PurchaseItem(item.StoreItem)) {
                    dressUpModel.ReplaceClothes(item.StoreItem.Config);
                    selectedItemName = null;
                    view.PlayPurchaseAnimation();
                    visualEffectsMediator.AnimateResourceReward(config.GameResources.GetGameResource(GameResourceEnum.PlayerImage), dressUpConfirmPopup.transform.position);
                }
            });
        }

        private void OnItemRemoveClickedHandler(DressUpStoreItem item) {
            dressUpModel.RemoveClothes(item.StoreItem.Config);

            // The selection is cleared only when the removed item is the selected one, so the next
            // click on it tries it on instead of buying.
            if (item.GetName() == selectedItemName) {
                selectedItemName = null;
            }
        }

        private void OnColorClickedHandler(DressUpStoreColor item) {
            string colorName = item.StoreColor.Config.name;
            // The click sound plays on every colour click, whichever branch follows.
            audioManager.PlaySound(audioManager.Config.clickSound, false);

            if (selectedColorName == colorName && !item.StoreColor.Purchased) {
                ColorConfig itemToPay = item.StoreColor.Config;
                var confirmItemData = GetConfirmItemDataColor(itemToPay);
                ShowBuyConfirmationPopup(itemToPay.CurrencyType, itemToPay.Price, confirmItemData, () => {
                    if (clothesStoreModel.PurchaseColor(item.StoreColor)) {
                        selectedColorName = null;
                        // A bought colour is reported to the owner through OnBuyColor; no purchase
                        // animation plays here, unlike for clothes.
                        OnBuyColor.Dispatch(itemToPay);
                    }
                });
            } else {
                dressUpModel.ReplaceColor(item.StoreColor.Config);
                selectedColorName = colorName;
                // Both refreshes are needed: the store colour entries are rebuilt with new worn
                // flags, and the character view gets the new colour.
                UpdateStore();
                UpdateCharacterView();
            }
        }

        private void OnPurchasedOnlyChangedHandler(bool value) {
            clothesStoreModel.ShowPurchasedOnly = value;
        }

        private void OnRandomizeClickedHandler() {
            CharacterConfig characterConfig = dressUpModel.CharacterConfig;
            // Random clothes cover the character's mandatory slots; colours are replaced before
            // the clothes are set.
            IEnumerable<ClothesConfig> clothesConfigs = randomClothes.GetRandomClothes(characterConfig.MandatorySlots, null);
            IEnumerable<ColorConfig> colorConfigs = randomClothes.GetRandomColors();
            dressUpModel.ReplaceColors(colorConfigs);
            dressUpModel.SetClothes(clothesConfigs);
            UpdateStore();
        }

        private void OnCancelClickedHandler() {
            OnCancel.Dispatch();
        }

        private void OnGiftClickedHandler() {
            popupManager.Show<GiftFriendsSelectorView>((Transform)null, true, true, false, true);
        }

        /// <summary>
        /// The owner handles the buying: the soft-currency button asks for Cash, the hard-currency
        /// button for Diamonds.
        /// </summary>
        private void OnBuySoftCurrencyClickHandler() {
            OnBuyResource.Dispatch(GameResourceEnum.Cash);
        }

        private void OnBuyHardCurrencyClickHandler() {
            OnBuyResource.Dispatch(GameResourceEnum.Diamonds);
        }

        /// <summary>
        /// The most recent confirmation popup; ProcessItem's reward animation and
        /// CancelConfirmItemHandler read it.
        /// </summary>
        DressUpConfirmPopup dressUpConfirmPopup;

        private void ShowBuyConfirmationPopup(CurrencyType currencyType, int amount, DressUpConfirmItemData data, Action onBuyClick) {
            
            // Each call shows a popup and attaches fresh handlers to that popup instance.
            dressUpConfirmPopup = popupManager.Show<DressUpConfirmPopup>((Transform)null, true, false, false, true);
            dressUpConfirmPopup.Type = DressUpConfirmPopup.PopupType.BuyOne;
            dressUpConfirmPopup.SetData(data);
            dressUpConfirmPopup.CancelConfirmItemClicked += (DressUpConfirmItem confirmItem) => { CancelConfirmItemHandler(confirmItem); };

            // The price is set only for soft or hard currency; any other currency type leaves both
            // price fields unset.
            if (currencyType == CurrencyType.SoftCurrency) {
                dressUpConfirmPopup.SoftCurrencyPrice = amount;
            } else if (currencyType == CurrencyType.HardCurrency) {
                dressUpConfirmPopup.HardCurrencyPrice = amount;
            }

            dressUpConfirmPopup.OnBuyButtonClick += () => onBuyClick.Dispatch();
            // Cancelling clears only the item selection; the colour selection stays.
            dressUpConfirmPopup.OnCancelButtonClick += () => selectedItemName = null;
        }

        /// <summary>
        /// Removing an entry in the popup also takes that clothing item or colour off the character
        /// and clears the matching selection. clothesConfig is checked first, so an entry with both
        /// set is handled as clothing.
        /// </summary>
        void CancelConfirmItemHandler(DressUpConfirmItem confirmItem) {
            var dressUpModel = this.dressUpModel as DressUpModel;

            if (confirmItem.clothesConfig != null) {
                dressUpModel.RemoveClothes(confirmItem.clothesConfig);

                if (selectedItemName == confirmItem.clothesConfig.name) {
                    selectedItemName = null;
                }
            } else if (confirmItem.colorConfig != null) {
                dressUpModel.RemoveColors(confirmItem.colorConfig);

                if (selectedColorName == confirmItem.colorConfig.name) {
                    selectedColorName = null;
                }
            }

            dressUpConfirmPopup.RemoveConfirmItem(confirmItem);
        }

        /// <summary>
        /// A clothing entry shows its thumbnail and its status bonus as text next to the
        /// PlayerImage resource icon, with the status panel on and the colour panel off.
        /// </summary>
        private DressUpConfirmItemData GetConfirmItemDataClothing(ClothesConfig itemToPay) {
            GameResourceConfig resourceConfig = config.GameResources.GetGameResource(GameResourceEnum.PlayerImage);
            return new DressUpConfirmItemData {
                clothesConfig = itemToPay,
                DressUpItemImage = itemToPay.Thumbnail,
                ResourceValue = itemToPay.StatusBonus.ToString(),
                ResourceIcon = resourceConfig.sprite,
                removeButtonActive = true,
                colorPanelActive = false,
                statusPanelActive = true
            };
        }

        /// <summary>
        /// A Makeup colour shows the worn makeup item's thumbnail; any other colour shows the worn
        /// Lips item's thumbnail, tinted with the colour.
        /// </summary>
        private DressUpConfirmItemData GetConfirmItemDataColor(ColorConfig colorToPay) {
            return new DressUpConfirmItemData {
                colorConfig = colorToPay,
                DressUpItemImage = colorToPay.Subcategory != ClothesSubcategory.Makeup ? FindCurrentLipsSprite() : FindCurrentMakeupSprite(),
                DressUpItemColor = colorToPay.Color,
                removeButtonActive = true,
                colorPanelActive = true,
                statusPanelActive = false
            };
        }

        /// <summary>
        /// Returns the thumbnail of the first worn item in the Lips subcategory, found with
        /// List.Find.
        /// </summary>
        private Sprite FindCurrentLipsSprite() {
            ClothesConfig clothesConfig;
            clothesConfig = dressUpModel.Items.Find(x => x.Subcategory == ClothesSubcategory.Lips);
            return clothesConfig.Thumbnail;
        }

        private Sprite FindCurrentMakeupSprite() {
            ClothesConfig clothesConfig;
            clothesConfig = dressUpModel.Items.Find(x => x.Subcategory == ClothesSubcategory.Makeup);
            return clothesConfig.Thumbnail;
        }

        /// <summary>
        /// Each store colour is wrapped with its worn state from dressUpModel; the list is filled
        /// right away, so the flags reflect the outfit at call time.
        /// </summary>
        private IEnumerable<DressUpStoreColor> ToDressUpStoreColor(IEnumerable<ColorStoreItem> source) {
            List<DressUpStoreColor> result = new List<DressUpStoreColor>();
            foreach (ColorStoreItem item in source) {
                result.Add(new DressUpStoreColor {
                    StoreColor = item,
                    IsWorn = dressUpModel.IsWorn(item.Config)
                });
            }
            return result;
        }
    }

} //end of namespace Hollywood.Views.DressUpViews
