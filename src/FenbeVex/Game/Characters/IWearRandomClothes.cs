/*
 * Declares random selection of clothes and colors for a character.
 */
using FenbeVex.Game.Clothes;
using System.Collections.Generic;

namespace FenbeVex.Game.Characters
{
    public interface IWearRandomClothes
    {
        /// <summary>
        /// Both parameters are optional. A mask of 0 equals ClothesSlot.None, and slotsOfInterest
        /// defaults to null.
        /// </summary>
        IEnumerable<ClothesConfig> GetRandomClothes(ClothesSlot mandatorySlotsMask = 0, IEnumerable<ClothesSlot> slotsOfInterest = null);
        IEnumerable<ColorConfig> GetRandomColors();
    }
}
