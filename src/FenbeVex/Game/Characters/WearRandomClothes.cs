/*
 * Builds random outfits and color sets from items the clothes store marks as purchased.
 * GetRandomClothes walks the slots of interest in order and keeps a bitmask of slots that are
 * still free. It picks at most one item per slot, taking only items whose every slot is still
 * free, and clears the chosen item's slots from the mask. Mandatory slots always get an item when
 * a candidate exists; other slots depend on a random roll. GetRandomColors takes one random
 * purchased color for every category and subcategory pair that has any.
 */
using System.Collections.Generic;
using FenbeVex.Game.Clothes;
using FenbeVex.IoC;
using FenbeVex.Utilities;
using FenbeVex.Utilities.RandomGenerators;
using UnityEngine;

namespace FenbeVex.Game.Characters
{
	public class WearRandomClothes : IWearRandomClothes
	{
		readonly ClothesSlot[] DefaultSlotsOfInterest = new ClothesSlot[]
		{
			ClothesSlot.Shoes,
			ClothesSlot.Bottom,
			ClothesSlot.Top,
			ClothesSlot.HairOrHat,
			ClothesSlot.Earrings,
			ClothesSlot.Bracelet,
			ClothesSlot.Glasses,
			ClothesSlot.Eyebrows,
			ClothesSlot.Eyelashes,
			ClothesSlot.Nose,
			ClothesSlot.Cheeks,
			ClothesSlot.Lips,
			ClothesSlot.EyesShape,
			ClothesSlot.Face,
			ClothesSlot.Necklace
		};

		[Inject]
		IClothesStoreModel clothesStore;
		[Inject]
		IRandom random;

		public IEnumerable<ClothesConfig> GetRandomClothes(ClothesSlot mandatorySlotsMask = ClothesSlot.None, IEnumerable<ClothesSlot> slotsOfInterest = null)
		{
			// A null argument falls back to the 15 default slots, in the order listed above.
			slotsOfInterest = slotsOfInterest ?? DefaultSlotsOfInterest;
			var result = new List<ClothesConfig>();
			var allItems = clothesStore.AllItems;
			var slots = ClothesSlot.None;
			foreach (var slot in slotsOfInterest)
			{
				slots |= slot;
			}
			using (var iEnumerator = slotsOfInterest.GetEnumerator())
			{
				while (iEnumerator.MoveNext())
				{
					var slot = iEnumerator.Current;
					// Once every slot of interest is filled, the remaining slots are not examined.
					if (slots == ClothesSlot.None)
					{
						break;
					}
					// Example: an item covering Top and Bottom is a candidate for Top only while
					// both are still free; after a Bottom item is picked, it no longer qualifies.
					var allItemsOfSlot = allItems
						.FindAll(x => x.Purchased && (x.Config.Slots & slot) > 0 && (x.Config.Slots & slots) == x.Config.Slots)
						.ToList();
					if (allItemsOfSlot.Count == 0)
					{
						continue;
					}
					// Slots in the mandatory mask skip the random roll.
					var chanceToEquip = (mandatorySlotsMask & slot) > 0 ? true : random.NextInt(0, 1) == 1;
					if (!chanceToEquip)
					{
						continue;
					}
					var randomIndex = random.NextInt(0, allItemsOfSlot.Count - 1);
					var clothes = allItemsOfSlot[randomIndex];
					if (clothes != null)
					{
						result.Add(clothes.Config);
						// Clearing the picked item's slots stops later items from overlapping it.
						slots &= ~clothes.Config.Slots;
					}
				}
			}
			return result;
		}

		public IEnumerable<ColorConfig> GetRandomColors()
		{
			var result = new List<ColorConfig>();
			// Every enum value is enumerated, so all category and subcategory combinations are
			// tried, including ones with no colors.
			var categories = System.Enum.GetValues(typeof(ClothesCategory));
			var clothesSubcategories = System.Enum.GetValues(typeof(ClothesSubcategory));
			var allItems = clothesStore.AllColors;
			foreach (ClothesCategory category in categories)
			{
				foreach (ClothesSubcategory subcategory in clothesSubcategories)
				{
					var allItemsOfCategory = allItems.FindAll(x =>
						x.Purchased
						&& x.Config.Category == category
						&& x.Config.Subcategory == subcategory)
					.ToList();
					if (allItemsOfCategory.Count == 0)
					{
						continue;
					}
					var randomIndex = random.NextInt(0, allItemsOfCategory.Count - 1);
					var clothes = allItemsOfCategory[randomIndex];
					result.Add(clothes.Config);
				}
			}
			return result;
		}
	}
}
