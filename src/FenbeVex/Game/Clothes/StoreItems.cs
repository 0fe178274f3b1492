/*
 * Display data the clothes store builds for each entry: a shared base with lock, purchase and new
 * flags; a clothes item that reads price, currency, thumbnail and status bonus from its config;
 * and a lighter colour item without lock state.
 */
using FenbeVex.Game.Clothes;
using FenbeVex.Store;
using UnityEngine;

namespace FenbeVex.Game.Clothes
{
    public class UnlockRequirement 
    {
        public Sprite Icon;

        public string Label;

        public UserResourceEngine.Configs.GameResourceType ResourceType;

        public int Value;
    }

    public class StoreItemBase<T> 
    {
        public bool Locked;
        public UnlockRequirement Requirement;
        public bool Purchased;
        public T Config;
        public Sprite CurrencyIcon;
        public bool NewUnlockedItem;
    }

    public class ClothesStoreItem : StoreItemBase<ClothesConfig>
    {
        public bool showStatus;

        /// <summary>
        /// These read Config on every access, so Config must be set before they are used.
        /// </summary>
        public int Price => Config.Price;

        public CurrencyType Currency => Config.CurrencyType;

        public Sprite Thumbnail => Config.Thumbnail;

        public int StatusBonus => Config.StatusBonus;
    }

    public class ColorStoreItem
    {
        public Sprite CurrencyIcon;
        public bool Purchased;
        public ColorConfig Config;
    }
}
