/*
 * A popup for when the player runs out of a resource; it hides the inherited buy button and offers
 * a premium purchase instead, priced by the config item that has energyTutorial set. Show looks up
 * that item and writes its price into amountText. A premium click, or the popup-wide OnClick,
 * hides the popup and then checks the player's Diamonds against that price. It either opens a
 * Diamonds out-of-resource popup or passes the item to the store provider. The overridden buy
 * handler enables push notifications and opens the store popup.
 */
using Facebook.Unity;
using Hollywood.Configs;
using Hollywood.Models;
using FenbeVex.Core.UI;
using FenbeVex.Enums;
using FenbeVex.GameResourceSystem;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex.LocationSystem;
using FenbeVex.Store;
using FenbeVex.UI;
using FenbeVex;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.UI;
using Assets.Hollywood.Views;

namespace Hollywood.Views.HeaderViews
{
    public class OutOfResourceCustomPopup : OutOfResourcePopup
    {
        [SerializeField]
        private Button premiumButton;

        [SerializeField]
        private StandardText amountText;

        [Inject]
        private IStoreProvider storeProvider;

        [Inject]
        private FenbeVex.Core.Notifications.PushNotifications.IPushNotificationProvider pushNotifications;

        [Inject]
        private ILogger logger;

        [Inject]
        private FenbeVex.UserResourceEngine.Models.IGameResourceModel resModel;

        [Inject]
        private FenbeVex.UserResourceEngine.Utils.IResourceUtils resUtils;

        [Inject]
        private FenbeVex.UI.PopUpManager popupManager;

        [Inject]
        Assets.Hollywood.Views.ViewUtil viewUtils;

        [Inject]
        Config config;

        /// <summary>
        /// Found in Show; stays null when no configured item has energyTutorial set, and then the
        /// premium path only logs.
        /// </summary>
        PurchaseItem energyTutorialPurchaseItem;

        /// <summary>
        /// These write-only setters forward to the base popup's icon and text fields, so setting
        /// them after InitView overrides the texts that SetData chose.
        /// </summary>
        [ExposedProperty]
        public Sprite image { set { icon.sprite = value; } }

        [ExposedProperty("")]
        public string HeaderText
        {
            set
            {
                headerText.TextKey = value;
            }
        }

        [ExposedProperty("")]
        public string MessageText
        {
            set
            {
                messageText.TextKey = value;
            }
        }

        public override void Init()
        {
            base.Init();

            // The premium button takes the place of the base buy button as the purchase route.
            buyButton.gameObject.SetActive(false);
        }

        public override void Show() 
        {
            base.Show();

            // Find returns the first item with energyTutorial true, or null when none matches.
            energyTutorialPurchaseItem = config.PurchasesItems.Find(x => x.energyTutorial);
            // Added here and removed in Uninit, so the two must stay paired.
            premiumButton.onClick.AddListener(OnPremiumClick);

            if (energyTutorialPurchaseItem != null)
            {
                amountText.text = energyTutorialPurchaseItem.price.ToString();
            }
            else
            {
                logger.Log("energyTutorialPurchaseItem is null");
            }
        }

        public void OnPremiumClick()
        {
            // Hides before any branch, so the popup closes even when the item is missing or funds
            // are short.
            Hide();
            if (energyTutorialPurchaseItem != null)
            {
                var diamonds = resUtils.GetValue(GameResourceEnum.Diamonds);
                var price = energyTutorialPurchaseItem.price;
                // Example: with 40 diamonds and a price of 50 the Diamonds popup opens; with
                // exactly 50 the purchase goes ahead, because the test is a strict less-than.
                if (diamonds < price)
                {
                    var outOfResourcePopup = popupManager.Show<IOutOfResourcePopup>();
                    // InitView goes through the base SetData, which picks the Diamonds texts and
                    // icon for the new popup.
                    outOfResourcePopup.InitView(GameResourceEnum.Diamonds);
                }
                else
                {
                    // Only Diamonds are checked before this call; the store provider carries out
                    // the purchase itself.
                    storeProvider.PurchaseProduct(energyTutorialPurchaseItem);
                }
            }
            else
            {
                logger.LogError(this.GetType().Name, "energyTutorialPurchaseItem is null");
            }
        }

        protected override void BuyClickHandler()
        {
            // Unlike the base handler, this does not set StoreCurrentResource or close an open
            // store view.
            Hide();
            {
                pushNotifications.SetNotificationsEnabled(true);
                viewUtils.ShowStorePopup();
            }
        }

        public override void OnClick()
        {
            // Sends the popup-wide click to the premium path instead of the base buy path;
            // base.OnClick is not called.
            OnPremiumClick();
        }

        public override void Uninit()
        {
            base.Uninit();
            premiumButton.onClick.RemoveListener(OnPremiumClick);
        }
    }
}
