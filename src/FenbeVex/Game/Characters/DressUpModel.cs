/*
 * Holds one character's outfit while it is being edited: a list of clothes, a list of colours and
 * a set of session fallback clothes. Clothes occupy ClothesSlot bit flags, and putting an item on
 * removes every worn item sharing any of its bits. Most changes then refill empty mandatory slots
 * from the session fallbacks and missing colour categories from the character's defaults, and
 * raise ClothesUpdated or ColorsUpdated. CharacterConfig must be set before the other mutators,
 * because the refill reads it and the fallbacks it creates. Owned or free single-slot items put on
 * later become the new fallbacks, so a removed mandatory item is replaced by the last owned one
 * worn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenbeVex.Configs;
using FenbeVex.Game.Clothes;
using FenbeVex.Utilities;

namespace FenbeVex.Game.Characters
{
    public class DressUpModel : IDressUpModel
    {
        public event Action ClothesUpdated;
        public event Action ColorsUpdated;

        public IEnumerable<ClothesConfig> Items { get { return items; } }
        public IEnumerable<ColorConfig> Colors { get { return colors; } }

        public CharacterConfig CharacterConfig
        {
            get
            {
                return characterConfig;
            }
            set
            {
                characterConfig = value;
                // Only defaults covering exactly one slot become fallbacks. Setting a new
                // character resets the fallbacks and immediately refills the outfit, so the value
                // must not be null.
                sessionDefaultItems = value.DefaultClothes.FindAll(x => OccupiesOnlyOneSlot(x.Slots));
                WearMissingClothesAndColors();
            }
        }
        public IList<ClothesConfig> CurrentlyWearing { get { return currentlyWearing; } set { currentlyWearing = value; } }

        private CharacterConfig characterConfig;
        private IDressUpRestrictions dressUpRestrictions;
        private ICharacterClothesModel clothesModel;

        private IList<ClothesConfig> items = new List<ClothesConfig>();
        private IList<ColorConfig> colors = new List<ColorConfig>();
        private IList<ClothesConfig> sessionDefaultItems;
        private IList<ClothesConfig> currentlyWearing;

        public DressUpModel(IDressUpRestrictions dressUpRestrictions, ICharacterClothesModel clothesModel)
        {
            this.dressUpRestrictions = dressUpRestrictions;
            this.clothesModel = clothesModel;
        }

        public void SetClothes(IEnumerable<ClothesConfig> newItems)
        {
            foreach (ClothesConfig clothesConfig in newItems)
            {
                ReplaceClothesInternal(ref items, clothesConfig);
            }

            // The outfit becomes a fresh copy of newItems in their given order, and mandatory
            // slots are then refilled from the session fallbacks.
            items = new List<ClothesConfig>(newItems);

            WearMissingClothesAndColors();
            ClothesUpdated.Dispatch();
        }

        public void ReplaceClothes(ClothesConfig newItem)
        {
            ReplaceClothesInternal(ref items, newItem);

            // The optional currently-wearing list only takes items that are bought or free.
            if (currentlyWearing != null && IsPurchased(newItem))
            {
                ReplaceClothesInternal(ref currentlyWearing, newItem);
            }

            WearMissingClothesAndColors();
            UpdateDefaultClothesWithItem(newItem);
            ClothesUpdated.Dispatch();
        }

        public void ReplaceClothes(IEnumerable<ClothesConfig> newItems)
        {
            foreach (ClothesConfig clothesConfig in newItems)
            {
                ReplaceClothesInternal(ref items, clothesConfig);
            }

            WearMissingClothesAndColors();

            // All worn items are offered, not only the new ones, so any owned single-slot item now
            // in the outfit, including a refilled default, becomes a session fallback.
            foreach (ClothesConfig clothesConfig in items)
            {
                UpdateDefaultClothesWithItem(clothesConfig);
            }

            ClothesUpdated.Dispatch();
        }

        public void RemoveClothes(ClothesConfig item)
        {
            // Removing an item from a mandatory slot has no lasting effect: the refill straight
            // away puts that slot's session fallback back.
            items.Remove(item);
            WearMissingClothesAndColors();
            ClothesUpdated.Dispatch();
        }

        public void RemoveColors(ColorConfig item)
        {
            colors.Remove(item);
            WearMissingClothesAndColors();
            ColorsUpdated.Dispatch();
        }

        public void ReplaceColor(ColorConfig newColor)
        {
            ReplaceColorInternal(ref colors, newColor);
            ColorsUpdated.Dispatch();
        }

        public void ReplaceColors(IEnumerable<ColorConfig> newColors)
        {
            foreach (ColorConfig colorConfig in newColors)
            {
                ReplaceColorInternal(ref colors, colorConfig);
            }
            ColorsUpdated.Dispatch();
        }

        public bool IsWorn(ClothesConfig item)
        {
            return items.Contains(item);
        }

        public bool IsWorn(ColorConfig item)
        {
            return colors.Contains(item);
        }

        public bool CanRemove(ClothesConfig item)
        {
            return IsWorn(item) && CanRemove(item.Slots);
        }

        /// <summary>
        /// Example: with mandatory slots 0b0011, slot 0b0100 gives 0 and is removable, while 0b0110
        /// shares 0b0010 and is not.
        /// </summary>
        private bool CanRemove(ClothesSlot slot)
        {
            return (characterConfig.MandatorySlots & slot) <= 0;
        }

        /// <summary>
        /// Overlap on any single bit counts. An item on 0b0011 removes both a 0b0001 and a 0b0010
        /// item. Matches are gathered first and removed afterwards, so removal cannot shift indices
        /// under the scan. The new item goes to the end.
        /// </summary>
        private void ReplaceClothesInternal(ref IList<ClothesConfig> clothesCollection, ClothesConfig newItem)
        {
            List<ClothesConfig> clothesToRemove = new List<ClothesConfig>();

            for (int i = 0, count = clothesCollection.Count; i < count; ++i)
            {
                ClothesConfig clothes = clothesCollection[i];
                if ((clothes.Slots & newItem.Slots) > 0)
                {
                    clothesToRemove.Add(clothes);
                }
            }

            for (int i = 0; i < clothesToRemove.Count; i++)
            {
                ClothesConfig clothesConfig = clothesToRemove[i];
                clothesCollection.Remove(clothesConfig);
            }

            clothesCollection.Add(newItem);
        }

        private void ReplaceColorInternal(ref IList<ColorConfig> colorsCollection, ColorConfig newColor)
        {
            // Colours are keyed by Category plus Subcategory. Only the first match is replaced.
            int colorIndex = colorsCollection.FindIndex(x => newColor.Category == x.Category && newColor.Subcategory == x.Subcategory);
            if (colorIndex != -1)
            {
                colorsCollection.RemoveAt(colorIndex);
            }
            colorsCollection.Add(newColor);
        }

        private void WearMissingClothesAndColors()
        {
            dressUpRestrictions.WearMissingClothes(ref items, sessionDefaultItems, characterConfig.MandatorySlots);
            dressUpRestrictions.SetMissingColors(ref colors, characterConfig.DefaultColors);
        }

        private void WearMissingClothesAndColorsNotDefaultItems(IList<ClothesConfig> currentlyWearing)
        {
            dressUpRestrictions.WearMissingClothes(ref items, currentlyWearing, characterConfig.MandatorySlots);
            dressUpRestrictions.SetMissingColors(ref colors, characterConfig.DefaultColors);
        }

        private void UpdateDefaultClothesWithItem(ClothesConfig item)
        {
            if (!OccupiesOnlyOneSlot(item.Slots) || !IsPurchased(item))
            {
                return;
            }

            ReplaceClothesInternal(ref sessionDefaultItems, item);
        }

        private bool IsPurchased(ClothesConfig item)
        {
            // Free items (Price 0) count as purchased even without a purchase record.
            return clothesModel.IsItemPurchased(item.id) || item.Price == 0;
        }

        private static bool OccupiesOnlyOneSlot(ClothesSlot slot)
        {
            // Power-of-two test. 0b0100 & 0b0011 is 0, so it is true; 0b0110 & 0b0101 is 0b0100,
            // so it is false; 0 is excluded.
            return slot != 0 && (slot & (slot - 1)) == 0;
        }
    }
}
