/*
 * Config entry listing the subcategories that belong to one clothes category.
 */
using FenbeVex.Core.Utilities.Bridge;

namespace FenbeVex.Game.Clothes
{
    public class ClothesCategoryConfig : LanveTor
    {
        public ClothesSubcategory[] categories;
    }
}
