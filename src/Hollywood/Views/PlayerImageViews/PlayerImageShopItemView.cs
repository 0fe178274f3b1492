/*
 * Displays a purchasable player image shop item: its title, its price with a currency icon, and
 * the player image bonus it grants. Init wires the toggle to raise OnSelected and resolves
 * GlobalModel. The Config setter reads GlobalModel to decide ownership, so Config must be set
 * after Init. Select raises OnSelected without touching the toggle.
 */
using System;
using Hollywood.Configs;
using Hollywood.Models;
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.Enums;
using FenbeVex.IoC;
using FenbeVex.Store;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.PlayerImageViews
{
    public class PlayerImageShopItemView : UIView, IPlayerImageShopItem
    {
        [SerializeField]
        StandardText description;
        [SerializeField]
        Image currencyIcon;
        [SerializeField]
        StandardText priceText;
        [SerializeField]
        Image statusIcon;
        [SerializeField]
        StandardText statusText;
        [SerializeField]
        GameObject pricePanel;

        PurchaseItem config;
        public event Action<IPlayerImageShopItem> OnSelected;
        private GlobalModel globalModel;

        public override void Init()
        {
            base.Init();
            var thisItem = this;
            toggle.onValueChanged.AddListener(delegate (bool t)
            {
                if (t)
                {
                    OnSelected.Dispatch(thisItem);
                }
            });
            this.globalModel = this.Resolve<GlobalModel>();
        }

        public void Select()
        {
            OnSelected.Dispatch(this);
        }

        public Toggle toggle { get { return this.As<Toggle>(); } }

        public PurchaseItem Config
        {
            get { return config; }
            set
            {
                config = value;

                var gameConfig = this.Resolve<Config>();
                // Only the first player image item of the purchase is shown.
                var playerImageItem = config.playerImageItems.First();
                description.TextKey = playerImageItem.item.title.TextKey;

                // Soft currency prices in Cash; every other currency type is shown as Diamonds.
                var priceResource = config.currencyType == CurrencyType.SoftCurrency ?
                    GameResourceEnum.Cash : GameResourceEnum.Diamonds;
                var resourceConfig = priceResource.ResourceEnumToConfig(gameConfig.GameResources);
                // An item the player already owns hides the whole price panel and leaves the price
                // icon and text unchanged.
                var isPlayerImageItemAlreadyOwned = this.globalModel.playerImage.ContainsItem(playerImageItem.item);

                pricePanel.SetActive(!isPlayerImageItemAlreadyOwned);

                if (!isPlayerImageItemAlreadyOwned)
                {
                    currencyIcon.sprite = resourceConfig.sprite;
                    priceText.text = config.price.ToString();
                }

                var playerImageResourceConfig = this.Resolve<Config>().GameResources.GetGameResource(GameResourceEnum.PlayerImage);
                // If the PlayerImage resource config is missing, the current status icon is kept,
                // but the bonus text is still set; for example, a bonus of 5 shows "+5".
                if (playerImageResourceConfig != null)
                {
                    statusIcon.sprite = playerImageResourceConfig.sprite;
                }
                statusText.text = "+" + playerImageItem.item.PlayerImageBonus;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            OnSelected = null;

            // Clearing OnSelected and the toggle listeners stops callbacks into this destroyed
            // view.
            toggle.onValueChanged.RemoveAllListeners();
        }

        Transform IPlayerImageShopItem.transform { get { return base.transform; } }
    }
}
