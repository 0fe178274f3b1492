/*
 * View-side wrappers pairing a store clothes item or store color with whether it is worn, plus,
 * for clothes, whether it can be removed; GetName returns the clothes config's name.
 */
using FenbeVex.Game.Clothes;

namespace Hollywood.Views.DressUpViews
{
    public class DressUpStoreItem
    {
        public ClothesStoreItem StoreItem { get; set; }
        public bool IsWorn {get; set;}
        public bool CanBeRemoved { get; set; }
    }

    public static class DressUpStoreItemExtension
    {
        public static string GetName(this DressUpStoreItem item)
        {
            return item.StoreItem.Config.name;
        }
    }

    public class DressUpStoreColor
    {
        public ColorStoreItem StoreColor;
        public bool IsWorn;
    }
}
