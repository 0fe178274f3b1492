/*
 * Drives the player's dress-up popup. It builds a preview model from the clothes and colours the
 * player has saved and wires a view controller to it. On Done it either saves the preview at once
 * or, when any clothes or colours in it are unpaid, opens a confirm popup that lists them with a
 * running total. The buy path runs buy commands and saves after a short delay, while the close
 * path saves the owned or free parts without buying. Saving runs SetClothesCommand and
 * SetColorsCommand and then hides the view, whose hide handler refreshes scene characters, the
 * sidebar photo and the lists. The handlers share the session fields set by ShowDressUpPopup and
 * ShowBuyConfirmPopup, so those must run first.
 */
using System.Collections;
using System.Collections.Generic;
using FenbeVex.Configs;
using FenbeVex.SceneSystem;
using FenbeVex.Utilities.RandomGenerators;
using UnityEngine;
using FenbeVex.Utilities;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.CheckpointSystem;
using FenbeVex.Enums;
using FenbeVex.Game.Clothes;
using FenbeVex.Graphic.PhotoBoothItems;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.Store;
using FenbeVex.Core.UI;
using Hollywood.Configs;
using Hollywood.Models;
using Hollywood.Views;
using Hollywood.Views.Sidebar;
using Hollywood.Views.VisualEffects;
using Hollywood.Views.DressUpViews;
using System;
using Assets.FenbeVex.Game.GameResourceSystem.Utils;
using Assets.Hollywood.Views;

namespace FenbeVex.Game.Characters
{
    public class PlayerDressUpMediator : Injectable
    {

        private const int CharacterLayer = 11;

        /// <summary>
        /// Checkpoint names read in ShowDressUpPopup: having reached each one turns on the store's
        /// resources HUD or player-image HUD respectively.
        /// </summary>
        private const string HudCheckpoint = "UnlockHUD1";
        private const string PlayerImageHUDCheckpoint = "UnlockStatus";

        /// <summary>
        /// Raised from OnDressUpViewClosed once the dress-up view has finished hiding, before scene
        /// characters are redressed.
        /// </summary>
        public event Action OnDressUpViewClose;

        [Inject] private IEventManager eventManager;
        [Inject] private IScenesManager sceneManager;
        [Inject] private IGameResourceModel resourceModel;
        [Inject] private PopUpManager popupManager;
        [Inject] private Config config;
        [Inject] private IDressUpHelper dressUpHelper;
        [Inject] private ICharacterClothesModel clothesModel;
        [Inject] private IResourceCommandExecutor commandExecutor;
        [Inject] private IRandomGenerator random;
        [Inject] private IStoreProvider storeProvider;
        [Inject] private IDressUpRestrictions dressUpRestrictions;
        [Inject] private ICheckpointModel checkpointModel;
        [Inject] private IWearRandomClothes randomClothes;
        [Inject] private IPhotoCache photoCache;
        [Inject] private IVisualEffectsMediator visualEffectsMediator;
        [Inject] private GlobalModel globalModel;
        [Inject] private IClothesStoreModel storeModel;
        [Inject] private DialogPositionsUtility dialogPositionsUtility;
        [Inject] private SidebarManager sidebarManager;

        [Inject] private ViewUtil viewUtil;



        /// <summary>
        /// Session state shared by the handlers below; ShowDressUpPopup sets the first four each
        /// time it opens a view, so handlers that run later see the most recent session.
        /// </summary>
        private CharacterConfig playerConfig;
        private DressUpStoreViewModel dressUpStoreViewModel;
        private DressUpView dressUpView;
        private DressUpModel dressUpModel;
        /// <summary>
        /// Set by ShowBuyConfirmPopup; CancelConfirmItem, UpdateTotalPriceOnPopup and
        /// OnBuyButtonHandler use it, so it must exist before they run.
        /// </summary>
        private DressUpConfirmPopup dressUpConfirmPopup;

        /// <summary>
        /// Opens the dress-up view and its preview session; when a ClothesConfig is passed, the
        /// store jumps to its category and subcategory and that item goes straight onto the
        /// preview.
        /// </summary>
        public void ShowDressUpPopup(ClothesConfig selectedClothesConfig = null)
        {
            DressUpView popupview = popupManager.Get<DressUpView>();
            // An open view means a session is already running, so nothing is reset and no handler
            // is subscribed a second time.
            if (popupview != null){ return; }

            sceneManager.CurrentSceneMode = SceneMode.Normal;
            // The player is looked up by a fixed character id; OnDoneHandler repeats the same
            // lookup.
            playerConfig = config.Characters.GetCharacterConfig("CharacterData_PlayerF");
            dressUpView = popupManager.Show<DressUpView>(null, true, false);
            dressUpView.DisableGiftButton();

            storeModel.Init();

            var showResourcesHUD = checkpointModel.HasCheckpoint(HudCheckpoint);
            var showPlayerImage = checkpointModel.HasCheckpoint(PlayerImageHUDCheckpoint);

            storeModel.ResourcesHUDShown = showResourcesHUD;
            storeModel.PlayerImageHUDShown = showPlayerImage;

            // IMPORTANT: THIS HAS TO BE AFTER INIT CALL
            storeModel.Category = ClothesCategory.Tops;

            // The worn list is de-duplicated once and then used twice: as CurrentlyWearing, the
            // pre-preview outfit later handed to WearMissingClothes, and as the preview's starting
            // items.
            var currentlyWearing = dressUpHelper.GetWornClothes(playerConfig);

            var cleanedList = dressUpRestrictions.RemoveClothesDuplicates(currentlyWearing);

            dressUpModel = new DressUpModel(dressUpRestrictions, globalModel.dressUpModel);
            dressUpModel.CharacterConfig = playerConfig;

            dressUpModel.CurrentlyWearing = cleanedList.ToList();
            dressUpModel.ReplaceClothes(cleanedList);

            // Saved colours go onto the preview one at a time through ReplaceColor.
            var colors = dressUpHelper.GetWornColors(playerConfig);
            foreach (var c in colors)
            {
                dressUpModel.ReplaceColor(c);
            }

            // Wear got clothes if specified
            if (selectedClothesConfig != null)
            {
                // This overrides the Tops category set above, so the store opens on the given
                // item's section.
                storeModel.Category = selectedClothesConfig.Category;
                storeModel.Subcategory = selectedClothesConfig.Subcategory;
                dressUpModel.ReplaceClothes(selectedClothesConfig);
            }

            dressUpStoreViewModel = new DressUpStoreViewModel(dressUpModel, storeModel);

            var dressUpViewController = new DressUpViewController();
            // The controller is created with new, so its dependencies are injected here by hand,
            // and Init has to come after that.
            dressUpViewController.Inject();
            dressUpViewController.Init(dressUpModel, dressUpStoreViewModel, dressUpView);

            // The show handler only unsubscribes itself; the hide handler does the cleanup and
            // refresh.
            dressUpView.OnShowComplete += DressUpViewShowComplete;
            dressUpView.OnHideComplete += OnDressUpViewClosed;

            // Done captures this view and player config, which are the ones this session opened.
            dressUpViewController.OnDone += () => OnDoneHandler(dressUpView, playerConfig);
            // Cancel hides the view without running any Set command, so the previewed outfit is
            // not saved; the hide still triggers OnDressUpViewClosed.
            dressUpViewController.OnCancel += () =>
            {
                dressUpView.Hide();
            };
            // Asking for more of a resource opens the store popup set to that resource.
            dressUpViewController.OnBuyResource += OnBuyResourcesHandler;
            dressUpViewController.OnBuyColor += (colorConfig) =>
            {
                OnBuyColorHandler(colorConfig);
            };
        }

        /// <summary>
        /// Buying a colour from the view saves the worn colours, the bought one among them, at
        /// once, without the confirm popup.
        /// </summary>
        private void OnBuyColorHandler(ColorConfig colorConfig)
        {
            var ids = dressUpModel.Colors.Select(x => x.name).ToList();
            commandExecutor.Execute(new SetColorsCommand(playerConfig, ids));
        }
        private void DressUpViewShowComplete()
        {
            // Removed on its first call, so the handler runs once per view.
            dressUpView.OnShowComplete -= DressUpViewShowComplete;
        }

        /// <summary>
        /// Runs on every hide, after a save or a cancel alike. It disposes the store view model and
        /// raises OnDressUpViewClose. It then refreshes scene characters, the sidebar photo, dialog
        /// positions and the sidebar lists, in that order.
        /// </summary>
        private void OnDressUpViewClosed(IPopUpView popupView)
        {
            dressUpStoreViewModel.Dispose();

            OnDressUpViewClose.Dispatch();

            // Each CharacterView with the player's id is redressed by dressUpHelper.
            UpdateCharacterOnScreen(playerConfig);

            // The cached sidebar player photo is invalidated because the outfit may have changed.
            photoCache.InvalidatePhoto("sidebar_player_photo");
            dialogPositionsUtility.FixDialogPositions();
            sidebarManager.UpdateLists();
        }

        /// <summary>
        /// Saves the preview at once when everything in it is owned or free; otherwise it opens the
        /// confirm popup listing only the unpaid pieces.
        /// </summary>
        private void OnDoneHandler(DressUpView dressUpView, CharacterConfig characterConfig)
        {
            var playerConfig = config.Characters.GetCharacterConfig("CharacterData_PlayerF");

            List<ClothesConfig> itemsToPay = dressUpModel.Items.FindAll(ItemNotPurchased).ToList();
            List<ColorConfig> colorsToPay = dressUpModel.Colors.FindAll(ColorNotPurchased).ToList();

            // Example: when all preview items and colours are owned or priced 0, both lists are
            // empty, so SetItems saves the preview and hides the view. One unowned shirt priced
            // above 0 makes itemsToPay count 1 and opens the confirm popup instead.
            if (itemsToPay.Count == 0 && colorsToPay.Count == 0)
            {
                SetItems(dressUpModel.Items, dressUpModel.Colors, playerConfig);
            }
            else
            {
                ShowBuyConfirmPopup(itemsToPay, colorsToPay);
            }
        }

        /// <summary>
        /// The two lists are the same instances captured by every popup handler below. Removals in
        /// CancelConfirmItem and the clears on Cancel are therefore what the buy and close handlers
        /// later see.
        /// </summary>
        void ShowBuyConfirmPopup(List<ClothesConfig> itemsToPay, List<ColorConfig> colorsToPay)
        {
            List<DressUpConfirmItemData> itemDatas = GetConfirmItemData(itemsToPay, colorsToPay);
            dressUpConfirmPopup = popupManager.Show<DressUpConfirmPopup>(null, true, false);
            dressUpConfirmPopup.SetData(itemDatas);
            dressUpConfirmPopup.CancelConfirmItemClicked += confirmItem => CancelConfirmItem(confirmItem, itemsToPay, colorsToPay);
            // The total is shown right away and recomputed after each row removal.
            UpdateTotalPriceOnPopup(itemsToPay, colorsToPay);

            // The type depends on the clothes count only and is set once. Exactly one unpaid
            // clothing item gives BuyOneOrLeave; any other count, including zero when only colours
            // are unpaid, gives BuyAllOrLeave.
            dressUpConfirmPopup.Type = itemsToPay.Count == 1 ? DressUpConfirmPopup.PopupType.BuyOneOrLeave : DressUpConfirmPopup.PopupType.BuyAllOrLeave;

            dressUpConfirmPopup.OnBuyButtonClick += () => OnBuyButtonHandler(itemsToPay, colorsToPay);
            dressUpConfirmPopup.OnCloseButtonClick += () => OnCloseButtonHandler(itemsToPay, colorsToPay);
            // Cancel empties both shared lists but saves nothing and leaves the dress-up view open
            // with its preview.
            dressUpConfirmPopup.OnCancelButtonClick += () =>
            {
                itemsToPay.Clear();
                colorsToPay.Clear();
            };
        }

        List<DressUpConfirmItemData> GetConfirmItemData(List<ClothesConfig> itemsToPay, List<ColorConfig> colorsToPay)
        {
            // The PlayerImage resource sprite is the icon shown beside each clothing row's status
            // bonus.
            var config = this.config.GameResources.GetGameResource(GameResourceEnum.PlayerImage);

            List<DressUpConfirmItemData> clothesDatas = ProcessClothes(itemsToPay, config);
            List<DressUpConfirmItemData> colorsDatas = ProcessColors(colorsToPay, config);

            // Clothes rows come first, then colour rows.
            return clothesDatas.Concat(colorsDatas);
        }

        List<DressUpConfirmItemData> ProcessClothes(List<ClothesConfig> itemsToPay, GameResourceConfig config)
        {
            var confirmItemDatas = new List<DressUpConfirmItemData>();
            foreach (var item in itemsToPay)
            {
                var data = new DressUpConfirmItemData();
                data.clothesConfig = item;
                data.DressUpItemImage = item.Thumbnail;
                data.ResourceValue = item.StatusBonus.ToString();
                data.ResourceIcon = config.sprite;
                // Clothing rows show the status panel and colour rows show the colour panel; the
                // player can remove either kind.
                data.removeButtonActive = true;
                data.colorPanelActive = false;
                data.statusPanelActive = true;
                confirmItemDatas.Add(data);
            }
            return confirmItemDatas;
        }

        List<DressUpConfirmItemData> ProcessColors(List<ColorConfig> colorsToPay, GameResourceConfig config)
        {
            var confirmItemDatas = new List<DressUpConfirmItemData>();
            foreach (var item in colorsToPay)
            {
                var data = new DressUpConfirmItemData();
                data.colorConfig = item;
                // A colour row has no picture of its own. A Makeup colour borrows the thumbnail of
                // the preview's Makeup item, and every other subcategory borrows the Lips item's
                // thumbnail.
                data.DressUpItemImage = item.Subcategory == ClothesSubcategory.Makeup ? FindCurrentMakeupSprite() : FindCurrentLipsSprite();
                data.DressUpItemColor = item.Color;
                data.removeButtonActive = true;
                data.colorPanelActive = true;
                data.statusPanelActive = false;
                confirmItemDatas.Add(data);
            }
            return confirmItemDatas;
        }

        Sprite FindCurrentLipsSprite()
        {
            // First Lips item in the preview; its thumbnail stands in for lip colour rows.
            var item = dressUpModel.Items.Find(x => x.Subcategory == ClothesSubcategory.Lips);
            return item.Thumbnail;
        }

        Sprite FindCurrentMakeupSprite()
        {
            // First Makeup item in the preview; its thumbnail stands in for makeup colour rows.
            var item = dressUpModel.Items.Find(x => x.Subcategory == ClothesSubcategory.Makeup);
            return item.Thumbnail;
        }

        /// <summary>
        /// Removing a row drops the piece from both the preview and its pay list, then removes the
        /// row and recomputes the total. A row holding clothes is handled as clothes even if it
        /// also carries a colour.
        /// </summary>
        void CancelConfirmItem(DressUpConfirmItem confirmItem, List<ClothesConfig> itemsToPay, List<ColorConfig> colorsToPay)
        {
            if (confirmItem.clothesConfig != null)
            {
                dressUpModel.RemoveClothes(confirmItem.clothesConfig);
                itemsToPay.Remove(confirmItem.clothesConfig);
            }
            else if (confirmItem.colorConfig != null)
            {
                dressUpModel.RemoveColors(confirmItem.colorConfig);
                colorsToPay.Remove(confirmItem.colorConfig);
            }
            dressUpConfirmPopup.RemoveConfirmItem(confirmItem);
            UpdateTotalPriceOnPopup(itemsToPay, colorsToPay);
        }

        void UpdateTotalPriceOnPopup(List<ClothesConfig> itemsToPay, List<ColorConfig> colorsToPay)
        {
            // Soft and hard currency are summed separately: clothes costing 100 soft and 0 hard
            // plus colours costing 20 soft and 5 hard show 120 soft and 5 hard.
            var clothesTotalPrice = itemsToPay.GetTotalPrice();
            var colorsTotalPrice = colorsToPay.GetTotalPrice();

            dressUpConfirmPopup.SoftCurrencyPrice = clothesTotalPrice.SoftCurrency + colorsTotalPrice.SoftCurrency;
            dressUpConfirmPopup.HardCurrencyPrice = clothesTotalPrice.HardCurrency + colorsTotalPrice.HardCurrency;
        }

        /// <summary>
        /// Buys clothes, then colours; with &amp;&amp; a failed clothes purchase skips both the
        /// colour purchase and the save.
        /// </summary>
        private void OnBuyButtonHandler(List<ClothesConfig> itemsToPay, List<ColorConfig> colorsToPay)
        {
            var buyClothesCommand = new BuyClothesCommand(itemsToPay);
            var buyColorsCommand = new BuyColorsCommand(colorsToPay);

            if (commandExecutor.Execute(buyClothesCommand) && commandExecutor.Execute(buyColorsCommand))
            {
                // The wear lists are gathered right after the buys. The save that uses them runs
                // after DelayedSetClothing's 1.2 second wait, and that save is what hides the
                // dress-up view.
                var readyToWearClothes = GetReadyToWearClothes();
                var readyToWearColors = GetReadyToWearColors();
                CoroutineExecutor.StartCoroutine(DelayedSetClothing(() => { SetItems(readyToWearClothes, readyToWearColors, playerConfig); }));

                // The PlayerImage reward animation starts at the confirm popup's position only
                // when clothing was in the list; colour-only purchases show none.
                if (itemsToPay.Count > 0)
                {
                    visualEffectsMediator.AnimateResourceReward(config.GameResources.GetGameResource(GameResourceEnum.PlayerImage), dressUpConfirmPopup.transform.position);
                }
            }
        }

        /// <summary>
        /// Takes the owned or free preview items and passes them, with the pre-preview outfit and
        /// the mandatory slots, to WearMissingClothes, which works on the list by ref.
        /// </summary>
        IList<ClothesConfig> GetReadyToWearClothes()
        {
            IList<ClothesConfig> purchasedClothes = dressUpModel.Items.FindAll(ItemPurchased).ToList();
            dressUpRestrictions.WearMissingClothes(ref purchasedClothes, dressUpModel.CurrentlyWearing, playerConfig.MandatorySlots);

            return purchasedClothes;
        }

        private IList<ColorConfig> GetReadyToWearColors()
        {
            // The baseline colours come from dressUpHelper's saved state, not from the preview
            // model.
            var colorsBeforePreview = dressUpHelper.GetWornColors(playerConfig).ToList();
            IList<ColorConfig> changedColors = dressUpModel.Colors.FindAll(ColorPurchased).ToList();
            dressUpRestrictions.SetMissingColors(ref changedColors, colorsBeforePreview);

            return changedColors;
        }

        /// <summary>
        /// Closing without buying saves the owned or free pieces of the preview, completed the same
        /// way as on the buy path, and then hides the view.
        /// </summary>
        private void OnCloseButtonHandler(List<ClothesConfig> itemsToPay, List<ColorConfig> colorsToPay)
        {
            List<ColorConfig> colorsBeforePreview = dressUpHelper.GetWornColors(playerConfig).ToList();
            IList<ClothesConfig> mergedList = dressUpModel.Items.FindAll(ItemPurchased).ToList();
            IList<ColorConfig> changedColors = dressUpModel.Colors.FindAll(ColorPurchased).ToList();

            dressUpRestrictions.WearMissingClothes(ref mergedList, dressUpModel.CurrentlyWearing, playerConfig.MandatorySlots);
            dressUpRestrictions.SetMissingColors(ref changedColors, colorsBeforePreview);
            SetItems(mergedList, changedColors, playerConfig);
        }

        /// <summary>
        /// Clothes and colours are saved by name, clothes first. The view is hidden afterward,
        /// which fires OnDressUpViewClosed.
        /// </summary>
        void SetItems(IEnumerable<ClothesConfig> clothes, IEnumerable<ColorConfig> colors, CharacterConfig characterConfig)
        {
            var ids = clothes.Select(x => x.name).ToList();
            commandExecutor.Execute(new SetClothesCommand(characterConfig, ids));

            ids = colors.Select(x => x.name).ToList();
            commandExecutor.Execute(new SetColorsCommand(characterConfig, ids));

            dressUpView.Hide();
        }

        /// <summary>
        /// Scans the active CharacterView objects in the scene and redresses those whose
        /// CharacterId equals the config's name; the parameter shadows the config field.
        /// </summary>
        void UpdateCharacterOnScreen(CharacterConfig config)
        {
            var characterViews = UnityEngine.Object.FindObjectsOfType<CharacterView>();
            foreach (var view in characterViews)
            {
                if (view.CharacterId != config.name)
                    continue;
                dressUpHelper.DressUpCharacter(view);
            }
        }

        IEnumerator DelayedSetClothing(Action setClothes)
        {
            // WaitForSeconds counts scaled game time, so the 1.2 second delay stretches or stops
            // with Time.timeScale.
            yield return new WaitForSeconds(1.2f);
            setClothes.Dispatch();
        }

        void OnBuyResourcesHandler(GameResourceEnum resourceType)
        {
            storeProvider.StoreCurrentResource = resourceType;

            viewUtil.ShowStorePopup();
        }

        bool ItemPurchased(ClothesConfig item)
        {
            // Free items count as owned: an item with Price 0 passes even if clothesModel has no
            // record of buying it.
            return clothesModel.IsItemPurchased(item.name) || item.Price == 0;
        }

        bool ItemNotPurchased(ClothesConfig item)
        {
            return !ItemPurchased(item);
        }

        bool ColorPurchased(ColorConfig item)
        {
            // Colours follow the same rule: recorded as purchased, or priced 0.
            return clothesModel.IsColorPurchased(item.name) || item.Price == 0;
        }

        bool ColorNotPurchased(ColorConfig item)
        {
            return !ColorPurchased(item);
        }
    }
}
