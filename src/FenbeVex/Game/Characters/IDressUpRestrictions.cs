/*
 * Declares how an outfit is completed and cleaned up. Missing clothes and colors are filled in
 * from default lists, and duplicate clothes items are removed.
 */
using FenbeVex.Game.Clothes;
using System.Collections.Generic;

namespace FenbeVex.Game.Characters
{
    public interface IDressUpRestrictions
    {
        /// <summary>
        /// items is passed by ref, so an implementation may replace the caller's list object
        /// itself. mandatorySlotsMask is a combination of ClothesSlot flags.
        /// </summary>
        void WearMissingClothes(ref IList<ClothesConfig> items, IList<ClothesConfig> defaultItems, ClothesSlot mandatorySlotsMask);
        void SetMissingColors(ref IList<ColorConfig> colors, IList<ColorConfig> defaultColors);
        IList<ClothesConfig> RemoveClothesDuplicates(IEnumerable<ClothesConfig> items);
    }
}
