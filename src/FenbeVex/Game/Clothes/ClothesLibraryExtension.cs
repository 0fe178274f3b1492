/*
 * Filters the clothes library down to items whose purchase requirements name a given game resource
 * with a required amount equal to one value or within an inclusive range. Both public filters walk
 * every library item and keep library order. The equality check is the range check with both
 * bounds set to the same value.
 */
using System.Collections.Generic;
using FenbeVex.Store;
using UnityEngine;
using FenbeVex.UserResourceEngine.Configs;

namespace FenbeVex.Game.Clothes
{
    public static class ClothesLibraryExtension
    {

        public static IList<ClothesConfig> GetUnlockedItems(this IClothesLibrary library,
            GameResourceConfig resource, int value)
        {
            var items = new List<ClothesConfig>();

            foreach (var item in library.Items)
            {
                if (!item.requirements.ContainsRequirementEqual(resource, value)) continue;
                items.Add(item);
            }

            return items;
        }

        public static IList<ClothesConfig> GetUnlockedItems(this IClothesLibrary library, 
            GameResourceConfig resource, int startValue, int endValue)
        {
            var items = new List<ClothesConfig>();

            foreach (var item in library.Items)
            {
                if (!item.requirements.ContainsRequirementInRange(resource, startValue, endValue))
                    continue;
                items.Add(item);
            }

            return items;
        }

        private static bool ContainsRequirementEqual(this PurchaseItemRequirement[] requirements, 
            GameResourceConfig resource, int value)
        {
            return requirements.ContainsRequirementInRange(resource, value, value);
        }

        /// <summary>
        /// Returns false for a null or empty array. Bounds are inclusive: a range of 3 to 5 matches
        /// a required value of 3, 4 or 5, and a range whose start exceeds its end matches nothing.
        /// The first matching requirement is enough.
        /// </summary>
        private static bool ContainsRequirementInRange(this PurchaseItemRequirement[] requirements, 
            GameResourceConfig resource, int startValue, int endValue)
        {
            if (requirements == null || requirements.Length == 0)
                return false;

            foreach (var requirement in requirements)
            {
                if (requirement.config == resource && 
                    requirement.value >= startValue && 
                    requirement.value <= endValue)
                    return true;
            }

            return false;
        }
    }
}
