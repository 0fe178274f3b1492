/*
 * Declares the state and operations of a clothes store. It holds a current category and
 * subcategory, filtered and full lists of items and colors, several display flags, and a gifting
 * mode backed by a friend model. Init, UpdateItems and the purchase calls are the members that
 * change state, and two events announce item updates and purchases. New-item checks work per
 * category, per subcategory or per item id.
 */
using FenbeVex.Game.Characters;
using System;
using System.Collections.Generic;

namespace FenbeVex.Game.Clothes
{
    public interface IClothesStoreModel
    {
        event Action OnItemsUpdate;
        event Action OnItemsPurchased;
        void Init();
        ClothesCategory Category { get; set; }
        ClothesSubcategory Subcategory { get; set; }
        IEnumerable<ClothesCategory> AllCategories { get; }
        IEnumerable<ClothesSubcategory> CurrentSubcategories { get; }
        /// <summary>
        /// Items and AllItems are kept as separate members, as are Colors and AllColors, so code
        /// that needs the full list must use the All variant.
        /// </summary>
        IEnumerable<ClothesStoreItem> Items { get; }
        IEnumerable<ClothesStoreItem> AllItems { get; }
        IEnumerable<ColorStoreItem> Colors { get; }
        IEnumerable<ColorStoreItem> AllColors { get; }
        /// <summary>
        /// The name starts with a lower-case letter, unlike the other members; implementations must
        /// use it exactly as written.
        /// </summary>
        bool hasColorsInCategory { get; }
        /// <summary>
        /// SelectedColor is a string, not a ColorStoreItem.
        /// </summary>
        string SelectedColor { get; }
        bool ShowPurchasedOnly { get; set; }
        bool ResourcesHUDShown { get; set; }
        bool PlayerImageHUDShown { get; set; }
        bool IsGifting { get; set; }
        FriendCharacterClothesModel FriendModel { get; set; }
        void UpdateItems();
        /// <summary>
        /// Every purchase method returns a bool, so callers should check the result instead of
        /// assuming the purchase went through.
        /// </summary>
        bool PurchaseItem(ClothesStoreItem item);
        bool PurchaseItems(IEnumerable<ClothesStoreItem> items);
        bool PurchaseColor(ColorStoreItem item);
        bool PurchaseColors(IEnumerable<ColorStoreItem> items);
        bool IsThisCategoryHasNewItems(ClothesCategory category);
        bool IsThisSubCategoryHasNewItems(ClothesSubcategory category);
        bool IsNewUnlockedStoreItem(string id);
    }
}
