/*
 * Runs the flow where the player dresses a friend's character and buys the chosen clothes as
 * gifts. It first snapshots the player's worn items and colors. Then it builds a separate
 * FriendCharacterClothesModel from the friend's profile plus their pending gifts, seeds a
 * DressUpModel from it, opens the DressUpView and wires a FriendDressUpViewController to that
 * view. Done and item clicks lead to a confirmation popup that bills only items the friend lacks.
 * A buy runs BuyGiftsCommand, sends one social message per item and briefly shows a gift-sent
 * view. The done, cancel and popup-close paths write the saved player clothes back into the shared
 * ICharacterClothesModel.
 */
using FenbeVex.Configs;
using System.Collections;
using System.Collections.Generic;
using FenbeVex;
using FenbeVex.Game.Clothes;
using FenbeVex.Graphic.PhotoBoothItems;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex.CheckpointSystem;
using FenbeVex.Enums;
using FenbeVex.Utilities.RandomGenerators;
using FenbeVex.Core.UI;
using FenbeVex.Core.SocialSystem;
using FenbeVex.Core.SocialSystem.Messaging;
using FenbeVex.Core.SocialSystem.Messages;
using FenbeVex.SceneSystem;
using FenbeVex.Store;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Models;
using Hollywood.Configs;
using Hollywood.Models;
using Hollywood.Views;
using FenbeVex.Utilities;
using System;
using UnityEngine;
using Hollywood.Views.DressUpViews;
using Assets.Hollywood.Views;
using Assets.FenbeVex.Game.GameResourceSystem.Utils;
using FenbeVex.UserResourceEngine.Configs;
namespace FenbeVex.Game.Characters
{
    public class FriendDressUpMediator : Injectable
    {
        [Inject] IEventManager eventManager;
        [Inject] GlobalModel globalModel;

        [Inject] IScenesManager sceneManager;
        [Inject] IGameResourceModel resourceModel;
        [Inject] PopUpManager popupManager;
        [Inject] Config config;

        [Inject] IDressUpHelper dressUpHelper;

        [Inject] IResourceCommandExecutor commandExecutor;
        [Inject] IRandomGenerator random;
        [Inject] IStoreProvider storeProvider;
        [Inject] IDressUpRestrictions dressUpRestrictions;
        [Inject] ICheckpointModel checkpointModel;

        [Inject] IWearRandomClothes randomClothes;
        [Inject] IPhotoCache photoCache;
        [Inject] IMessagesModel messagesModel;

        [Inject] ICharacterClothesModel characterClothesModel;
        [Inject] IClothesStoreModel storeModel;

        [Inject] ViewUtil viewUtil;

        /// <summary>
        /// Raised from OnDressUpViewClosed with the closed view, after gifting mode is cleared and
        /// the store view model is disposed.
        /// </summary>
        public event Action<IPopUpView> OnDressUpViewClose;
        /// <summary>
        /// The friend being dressed. It must be set before ShowDressUpPopup, because its UserId,
        /// Name and CharacterItems are read while the popup is built and again on purchase.
        /// </summary>
        public SocialSystemProfile User { get; set; }

        const int CharacterLayer = 11;
        const string HudCheckpoint = "UnlockHUD1";
        CharacterConfig playerConfig;

        CharacterConfig friendConfig;

        /// <summary>
        /// Player's worn lists captured before gifting starts, so ResetPlayerCharacter can restore
        /// them later. They are null if the player had no entry in the clothes model.
        /// </summary>
        IEnumerable<string> playerWornItems;
        IEnumerable<string> playerWornColors;

        HashSet<string> playerBoughtItems;
        HashSet<string> playerBoughtColors;

        DressUpStoreViewModel dressUpStoreViewModel;

        DressUpView dressUpView;
        Transform worldCanvas;

        FriendDressUpViewController controller;

        FriendCharacterClothesModel friendCharacterClothesModel;
        DressUpModel model;

        /// <summary>
        /// Gift item ids already sent to this friend, read from the clothes model's PendingGifts by
        /// friend user id.
        /// </summary>
        HashSet<string> pendingGifts;

        DressUpConfirmPopup dressupConfirmPopup;

        /// <summary>
        /// The order of steps matters here. StorePlayerCharacter fills pendingGifts, which
        /// SetupFriendCharacter merges into the friend's owned items. That setup also sets
        /// currentlyWearing, which SetupDressupModel reads. The view must exist before
        /// controller.Init receives it.
        /// </summary>
        public void ShowDressUpPopup()
        {
            sceneManager.CurrentSceneMode = SceneMode.Normal;
            StorePlayerCharacter();
            SetupFriendCharacter();
            SetupDressupModel();
            ShowDressUpView();
            // Switches the shared store model into gifting mode against the friend's model.
            // OnDressUpViewClosed turns IsGifting back off.
            storeModel.FriendModel = friendCharacterClothesModel;
            storeModel.IsGifting = true;
            storeModel.ResourcesHUDShown = true;
            storeModel.PlayerImageHUDShown = true;
            storeModel.Category = ClothesCategory.Tops;
            dressUpStoreViewModel = new DressUpStoreViewModel(model, storeModel);
            controller = new FriendDressUpViewController();
            controller.Inject();
            controller.Init(model, dressUpStoreViewModel, dressUpView);
            // FindObjectsOfTypeAll also returns inactive objects. The parent of the first parallax
            // background is kept so each closing path can reactivate it.
            var parallaxBackground = Resources.FindObjectsOfTypeAll<FenbeVex.Common.Parallax.ParallaxBackground>();
            if (parallaxBackground != null && parallaxBackground.Length > 0)
            {
                worldCanvas = parallaxBackground[0].transform.parent;
            }
            dressUpView.OnHideComplete += OnDressUpViewClosed;
            controller.OnItemClicked += (args) => ItemClickedHandler(args);
            // model.Items is read when Done fires, so the gift is built from the outfit as it
            // stands at that moment.
            controller.OnDone += () => SendGift(dressUpView, friendConfig, model.Items);
            controller.OnCancel += () => CancelGifting();
            controller.OnBuyResource += OnBuyResourcesHandler;

        }

        void StorePlayerCharacter()
        {
            playerConfig = config.Characters.GetCharacterConfig("CharacterData_PlayerF");
            playerWornItems = characterClothesModel.GetItemsForCharacter(playerConfig);
            playerWornColors = characterClothesModel.GetColorsForCharacter(playerConfig);
            pendingGifts = new HashSet<string>();
            // When the friend has no entry, TryGetValue sets pendingGifts to null, which replaces
            // the set made on the line above. SetupFriendCharacterClothesModel checks for that
            // null.
            characterClothesModel.PendingGifts.TryGetValue(User.UserId, out pendingGifts);
        }

        void SetupFriendCharacter()
        {
            friendConfig = config.Characters.GetCharacterConfig("CharacterData_PlayerF");
            friendCharacterClothesModel = new FriendCharacterClothesModel();
            HashSet<string> boughtItems = User.CharacterItems.boughtItems.ToHashSet();
            HashSet<string> boughtColors = User.CharacterItems.boughtColors.ToHashSet();
            CharacterItems friendCharacterItems = User.CharacterItems.FriendsToCharacterItems();
            SetupFriendCharacterClothesModel(boughtItems, boughtColors, friendCharacterItems);
        }

        void SetupFriendCharacterClothesModel(HashSet<string> boughtItems, HashSet<string> boughtColors, CharacterItems friendCharacterItems)
        {
            // Pending gifts count as owned. ItemNotPurchased then excludes them, so an item
            // already given but not yet received is not charged again.
            if (pendingGifts != null && pendingGifts.Count > 0)
            {
                boughtItems.UnionWith(pendingGifts);
            }
            friendCharacterClothesModel.BoughtItems = boughtItems;
            friendCharacterClothesModel.BoughtColors = boughtColors;
            friendCharacterClothesModel.WornByCharacter[User.UserId] = friendCharacterItems;
            // The setters key by friendConfig.name, while the line above keys by UserId. The
            // friend's lists therefore end up under both keys, and the dress-up helper reads them
            // through the config.
            friendCharacterClothesModel.SetItemsForCharacter(friendConfig, friendCharacterClothesModel.WornByCharacter[User.UserId].wornItems);
            friendCharacterClothesModel.SetColorsForCharacter(friendConfig, friendCharacterClothesModel.WornByCharacter[User.UserId].wornColors);
            // Duplicates are removed before this list becomes the starting outfit of the dress-up
            // model.
            currentlyWearing = dressUpRestrictions.RemoveClothesDuplicates(dressUpHelper.GetWornClothes(friendConfig, friendCharacterClothesModel));
        }

        void SetupDressupModel()
        {
            model = new DressUpModel(dressUpRestrictions, friendCharacterClothesModel);
            var wornColors = dressUpHelper.GetWornColors(friendConfig, friendCharacterClothesModel);
            model.CharacterConfig = friendConfig;
            model.CurrentlyWearing = currentlyWearing;
            // Colors are applied one at a time, only after the clothes are in place.
            model.ReplaceClothes(currentlyWearing);
            foreach (var color in wornColors)
            {
                model.ReplaceColor(color);
            }
        }

        void ShowDressUpView()
        {
            dressUpView = popupManager.Show<DressUpView>();
            dressUpView.SetFriendBackground();
            dressUpView.EnableGiftRibbon(User.Name);
            dressUpView.DisableGiftButton();
            dressUpView.DisableRandomizeButton();
            dressUpView.DisableFaceCategories();
        }

        /// <summary>
        /// A single clicked item goes through the same confirmation popup as a full gift, with
        /// itemClicked set so the popup shows the BuyGift type.
        /// </summary>
        void ItemClickedHandler(ClothesConfig itemConfig)
        {
            var itemsToPay = new List<ClothesConfig>();
            itemsToPay.Add(itemConfig);
            TotalClothesPrice totalItemsPrice = itemsToPay.GetTotalPrice();
            ShowDressUpConfirmPopup(itemsToPay, totalItemsPrice, true);
        }

        void OnDressUpViewClosed(IPopUpView popupView)
        {
            // The handler is removed first so it runs once per opened view. After that, gifting
            // mode is cleared and the player's on-screen characters are redressed from the
            // restored model.
            dressUpView.OnHideComplete -= OnDressUpViewClosed;
            storeModel.IsGifting = false;
            dressUpStoreViewModel.Dispose();
            if (worldCanvas != null)
            {
                worldCanvas.gameObject.SetActive(true);
            }
            OnDressUpViewClose.Dispatch(dressUpView);
            UpdateCharacterOnScreen(playerConfig);
        }

        void SendGift(DressUpView dressUpView, CharacterConfig friendConfig, IEnumerable<ClothesConfig> clothes)
        {
            // Only unowned, non-free items are billed. If every item in the outfit is owned or
            // costs 0, nothing is bought: the player's clothes are restored and the view closes
            // directly.
            var itemsToPay = clothes.FindAll(ItemNotPurchased).ToList();
            if (itemsToPay.Count == 0)
            {
                ResetPlayerCharacter();
                dressUpView.Hide();
                if (worldCanvas != null)
                {
                    worldCanvas.gameObject.SetActive(true);
                }
                return;
            }
            TotalClothesPrice totalItemsPrice = itemsToPay.GetTotalPrice();
            ShowDressUpConfirmPopup(itemsToPay, totalItemsPrice);
        }

        void CancelGifting()
        {
            ResetPlayerCharacter();
            dressUpView.Hide();
            CoroutineExecutor.StartCoroutine(ShowDelayedPlayerDressUp());
        }

        IEnumerator ShowDelayedPlayerDressUp()
        {
            // FindObjectOfType returns only active objects. The player's own dress-up opens once
            // no active DressUpView remains, so the two views are never shown together.
            yield return new WaitUntil(() => (!UnityEngine.Object.FindObjectOfType<DressUpView>()));
            PlayerDressUpMediator playerDressUpMediator = new PlayerDressUpMediator();
            playerDressUpMediator.Inject();
            playerDressUpMediator.ShowDressUpPopup(null);
        }

        void ShowDressUpConfirmPopup(List<ClothesConfig> itemsToPay, TotalClothesPrice totalItemsPrice, bool itemClicked = false)
        {
            dressupConfirmPopup = popupManager.Show<DressUpConfirmPopup>();
            List<DressUpConfirmItemData> confirmItemDataList = GetConfirmItemData(itemsToPay);
            dressupConfirmPopup.SetData(confirmItemDataList);
            // Both this handler and the buy handler capture the same itemsToPay list. Items
            // removed in the popup are therefore also left out of the purchase.
            dressupConfirmPopup.CancelConfirmItemClicked += confirmItem => CancelConfirmItem(confirmItem, itemsToPay);
            dressupConfirmPopup.SoftCurrencyPrice = totalItemsPrice.SoftCurrency;
            dressupConfirmPopup.HardCurrencyPrice = totalItemsPrice.HardCurrency;
            // A clicked item always gets BuyGift. Otherwise the type depends on the count: 1 item
            // gives BuyOneGiftOrLeave, and 3 items give BuyAllGiftsOrLeave.
            if (itemClicked)
            {
                dressupConfirmPopup.Type = DressUpConfirmPopup.PopupType.BuyGift;
            }
            else dressupConfirmPopup.Type = itemsToPay.Count == 1 ? DressUpConfirmPopup.PopupType.BuyOneGiftOrLeave : DressUpConfirmPopup.PopupType.BuyAllGiftsOrLeave;
            dressupConfirmPopup.OnBuyButtonClick += () =>
            {
                BuyGiftsCommand buyGiftCommand = new BuyGiftsCommand(itemsToPay, User.UserId, friendCharacterClothesModel);
                // Messages and the gift-sent view follow only when the command reports success. On
                // failure nothing else happens here.
                if (commandExecutor.Execute(buyGiftCommand))
                {
                    foreach (ClothesConfig itemToPay in itemsToPay)
                    {
                        // One message per bought item, addressed to the friend and keyed by the
                        // clothes id.
                        SocialSystemMessage message = new SocialSystemMessage()
                        {
                            uid = User.UserId,
                            category = SocialSystemMessageCategory.friends,
                            type = SocialSystemMessageType.purchasedGift,
                            key = itemToPay.id
                        };
                        messagesModel.SendMessage(message);
                    }
                    PrepareGiftSentView(itemsToPay);
                }
            };
            // Closing the confirmation closes the whole dress-up view as well, after restoring the
            // player's saved clothes.
            dressupConfirmPopup.OnCloseButtonClick += () =>
            {
                ResetPlayerCharacter();
                dressUpView.Hide();
                if (worldCanvas != null)
                {
                    worldCanvas.gameObject.SetActive(true);
                }
            };
        }
        /// <summary>
        /// The friend's outfit after duplicate removal. SetupFriendCharacterClothesModel fills it
        /// and SetupDressupModel reads it, so those two must run in that order.
        /// </summary>
        IList<ClothesConfig> currentlyWearing;
        void CancelConfirmItem(DressUpConfirmItem confirmItem, List<ClothesConfig> itemsToPay)
        {
            // A row without clothesConfig is still removed from the popup, but the model and the
            // bill stay unchanged. The price is recomputed from what remains, so removing one of
            // two items shows the remaining item's price.
            if (confirmItem.clothesConfig != null)
            {
                model.RemoveClothes(confirmItem.clothesConfig);
                itemsToPay.Remove(confirmItem.clothesConfig);
            }
            dressupConfirmPopup.RemoveConfirmItem(confirmItem);
            UpdateTotalPriceOnPopup(itemsToPay);
        }

        void UpdateTotalPriceOnPopup(List<ClothesConfig> itemsToPay)
        {
            TotalClothesPrice totalItemsPrice = itemsToPay.GetTotalPrice();
            dressupConfirmPopup.SoftCurrencyPrice = totalItemsPrice.SoftCurrency;
            dressupConfirmPopup.HardCurrencyPrice = totalItemsPrice.HardCurrency;
        }

        List<DressUpConfirmItemData> GetConfirmItemData(List<ClothesConfig> itemsToPay)
        {
            GameResourceConfig playerImageResourceConfig = config.GameResources.GetGameResource(GameResourceEnum.PlayerImage);
            List<DressUpConfirmItemData> confirmItemDataList = ProcessClothes(itemsToPay, playerImageResourceConfig);
            return confirmItemDataList;
        }

        /// <summary>
        /// These rows keep the clothesConfig and show a remove button, which CancelConfirmItem
        /// needs to find the item.
        /// </summary>
        List<DressUpConfirmItemData> ProcessClothes(List<ClothesConfig> itemsToPay, GameResourceConfig config)
        {
            var confirmItemDataList = new List<DressUpConfirmItemData>();
            foreach (ClothesConfig itemToPay in itemsToPay)
            {
                var confirmItemData = new DressUpConfirmItemData();
                confirmItemData.clothesConfig = itemToPay;
                confirmItemData.DressUpItemImage = itemToPay.Thumbnail;
                confirmItemData.ResourceValue = itemToPay.StatusBonus.ToString();
                confirmItemData.ResourceIcon = config.sprite;
                confirmItemData.removeButtonActive = true;
                confirmItemData.colorPanelActive = false;
                confirmItemData.statusPanelActive = true;
                confirmItemDataList.Add(confirmItemData);
            }
            return confirmItemDataList;
        }

        void PrepareGiftSentView(List<ClothesConfig> itemsToPay)
        {
            GameResourceConfig playerImageResourceConfig = config.GameResources.GetGameResource(GameResourceEnum.PlayerImage);
            List<DressUpConfirmItemData> confirmItemDataList = GetConfirmItemData(itemsToPay, playerImageResourceConfig);
            ShowGiftSentView(confirmItemDataList, playerImageResourceConfig);
        }

        /// <summary>
        /// These rows are for the gift-sent view. They carry no clothesConfig and no remove button,
        /// because nothing can be taken back after purchase.
        /// </summary>
        List<DressUpConfirmItemData> GetConfirmItemData(List<ClothesConfig> itemsToPay, GameResourceConfig resourceConfig)
        {
            var confirmItemDataList = new List<DressUpConfirmItemData>();
            foreach (ClothesConfig itemToPay in itemsToPay)
            {
                var confirmItemData = new DressUpConfirmItemData();
                confirmItemData.DressUpItemImage = itemToPay.Thumbnail;
                confirmItemData.ResourceValue = itemToPay.StatusBonus.ToString();
                confirmItemData.ResourceIcon = resourceConfig.sprite;
                confirmItemData.removeButtonActive = false;
                confirmItemDataList.Add(confirmItemData);
            }
            return confirmItemDataList;
        }

        void ShowGiftSentView(List<DressUpConfirmItemData> confirmItemDataList, GameResourceConfig playerImageResourceConfig)
        {
            GiftSentView giftSentView = popupManager.Show<GiftSentView>(null, false, true, false, true);
            giftSentView.SetData(confirmItemDataList, playerImageResourceConfig);
            HideGiftSentView(giftSentView);
        }

        void HideGiftSentView(GiftSentView giftSentView)
        {
            Animator giftSentPageAnimator = giftSentView.GetComponent<Animator>();
            // The length is read from the animator's current state on layer 0 right after the view
            // is shown. The view is then hidden after that many seconds.
            float animationLength = giftSentPageAnimator.GetCurrentAnimatorStateInfo(0).length;
            CoroutineExecutor.StartCoroutine(DelayedHideGiftSentView(animationLength));
        }

        IEnumerator DelayedHideGiftSentView(float animationLength)
        {
            yield return new WaitForSeconds(animationLength);
            popupManager.Hide<GiftSentView>();
        }

        void ResetPlayerCharacter()
        {
            // Writes back the references saved in StorePlayerCharacter. If the player had no
            // entry, one is created with null lists.
            characterClothesModel.SetItemsForCharacter(playerConfig, playerWornItems);
            characterClothesModel.SetColorsForCharacter(playerConfig, playerWornColors);
        }

        void UpdateCharacterOnScreen(CharacterConfig config)
        {
            // Every CharacterView whose CharacterId matches the config name is redressed. Views of
            // other characters are skipped.
            var charactersViews = UnityEngine.Object.FindObjectsOfType<CharacterView>();
            foreach (var view in charactersViews)
            {
                if (view.CharacterId != config.name)
                {
                    continue;
                }
                dressUpHelper.DressUpCharacter(view);
            }
        }

        void OnBuyResourcesHandler(GameResourceEnum resourceType)
        {
            storeProvider.StoreCurrentResource = resourceType;
            viewUtil.ShowStorePopup();
        }

        bool ItemPurchased(ClothesConfig item)
        {
            // A price of 0 counts as purchased, so free items are never added to the bill. Pending
            // gifts count too, because they were merged into BoughtItems.
            bool isPurchased = friendCharacterClothesModel.IsItemPurchased(item.name) || item.Price == 0;
            return isPurchased;
        }

        bool ItemNotPurchased(ClothesConfig item)
        {
            return !ItemPurchased(item);
        }
    }
}
