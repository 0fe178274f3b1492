/*
 * Stateless outfit rules over ClothesSlot bit masks. WearMissingClothes works out which mandatory
 * bits no worn item covers and appends fitting defaults. SetMissingColors appends a default for
 * each colour key not yet present. RemoveClothesDuplicates keeps the first item to claim each slot
 * bit.
 */
using System.Collections.Generic;
using FenbeVex.Configs;
using FenbeVex.Game.Clothes;
using FenbeVex.Utilities;

namespace FenbeVex.Game.Characters
{
    public class DressUpRestrictions : IDressUpRestrictions
    {
        public void WearMissingClothes(ref IList<ClothesConfig> items, IList<ClothesConfig> defaultItems, ClothesSlot mandatorySlotsMask)
        {
            ClothesSlot requiredSlots = mandatorySlotsMask;

            // Each worn item clears its bits from the required mask. Example: mandatory 0b0111
            // with worn 0b0001 and 0b0100 leaves 0b0010.
            for (int i = 0, count = items.Count; i < count; i++)
            {
                ClothesConfig clothesConfig = items[i];
                requiredSlots &= ~clothesConfig.Slots;

                if (requiredSlots == 0)
                {
                    return;
                }
            }

            for (int i = defaultItems == null ? 0 : defaultItems.Count, j = 0; j < i; j++)
            {
                ClothesConfig defaultClothes = defaultItems[j];

                // A default is used only if all its slots are still required. With 0b0010
                // required, a 0b0110 default is skipped so it cannot clash with the worn 0b0100
                // item.
                if (!IncludesSlots(requiredSlots, defaultClothes.Slots))
                {
                    continue;
                }

                ClothesSlot remainingRequiredSlots = requiredSlots & ~defaultClothes.Slots;
                // This skips defaults with Slots 0, which the subset test above accepts.
                if (remainingRequiredSlots == requiredSlots)
                {
                    continue;
                }

                // Defaults are tried in list order, so the first one that fits a slot wins and
                // later ones for that slot are skipped.
                items.Add(defaultClothes);
                requiredSlots = remainingRequiredSlots;
                if (requiredSlots == 0)
                {
                    return;
                }
            }
        }

        public void SetMissingColors(ref IList<ColorConfig> colors, IList<ColorConfig> defaultColors)
        {
            for (int index = defaultColors == null ? 0 : defaultColors.Count, i = 0; i < index; i++)
            {
                ColorConfig defaultColor = defaultColors[i];
                // Existing colours are kept. An added default is found again by later lookups, so
                // a repeated key among the defaults is added once.
                ColorConfig color = colors.Find((ColorConfig x) => x.Category == defaultColor.Category && x.Subcategory == defaultColor.Subcategory);
                if (color != null)
                {
                    continue;
                }

                colors.Add(defaultColor);
            }
        }

        public IList<ClothesConfig> RemoveClothesDuplicates(IEnumerable<ClothesConfig> items)
        {
            // An item is dropped if it shares any bit already claimed, even when its other bits
            // are free. A 0b0001 top followed by a 0b0011 dress keeps only the top. Nulls are
            // skipped, and a new list is always returned.
            int mask = 0;
            List<ClothesConfig> clothesWithoutDuplicates = new List<ClothesConfig>();
            foreach (ClothesConfig clothesConfig in items)
            {
                if (clothesConfig == null)
                {
                    continue;
                }
                
                if ((mask & (int) clothesConfig.Slots) > 0)
                {
                    continue;
                }
                
                mask |= (int) clothesConfig.Slots;
                clothesWithoutDuplicates.Add(clothesConfig);
            }

            return clothesWithoutDuplicates;
        }

        private static bool IncludesSlots(ClothesSlot a, ClothesSlot b)
        {
            // True when every bit of b is already in a.
            return (a | b) == a;
        }
    }
}
