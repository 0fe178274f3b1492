/*
 * Data holders for one shop entry. DecorationStoreItem pairs a DecorationItem with the IsWorn flag
 * that drives the item view's outline and buy ribbon. DecorationItem reads its price, currency,
 * thumbnail and bonus through its PurchaseItem Config.
 */
using FenbeVex.Game.Clothes;
using FenbeVex.Game.PlayerImageSystem;
using FenbeVex.Game.PlayerImageSystem.Models;
using FenbeVex.Store;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.Utilities;
using UnityEngine;

namespace Hollywood.Views.DecorationViews
{
    public class DecorationStoreItem
    {
        public DecorationItem StoreItem;
        public bool IsWorn;
    }

    public class DecorationItem : StoreItemBase<PurchaseItem>
    {
        public Sprite StatusIcon;
        public Sprite CareerIcon;
        public string Description;
        public HomeItemConfig ItemConfig;

        public int Price => Config.price;
        public CurrencyType Currency => Config.currencyType;
        public Sprite Thumbnail => Config.icon;
        /// <summary>
        /// Falls back to 0 when ImageItem is null; ImageItem is the first entry in the config's
        /// playerImageItems.
        /// </summary>
        public int StatusBonus => ImageItem?.item.PlayerImageBonus ?? 0;

        public GamePlayerImageItemTransaction ImageItem => Config.playerImageItems.First();
    }
}
