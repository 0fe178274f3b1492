/*
 * Helpers that read and write one character's worn item and color lists, and the purchase checks,
 * on an ICharacterClothesModel. Each method has one overload taking a CharacterConfig, which
 * forwards its name, and one taking the id string. The id is the key into WornByCharacter. The
 * getters return null when that id has no entry. The setters create an empty CharacterItems entry
 * first, so setting a value never fails on an unknown id.
 */
using System.Collections.Generic;
using FenbeVex.Configs;

namespace FenbeVex.Game.Characters
{
    public static class CharacterClothesModelExtension
    {
        public static IEnumerable<string> GetItemsForCharacter(this ICharacterClothesModel model, CharacterConfig character)
        {
            return model.GetItemsForCharacter(character.name);
        }

        /// <summary>
        /// Returns the stored sequence itself, not a copy. Later changes to that sequence show
        /// through here.
        /// </summary>
        public static IEnumerable<string> GetItemsForCharacter(this ICharacterClothesModel model, string characterId)
        {
            CharacterItems items;
            if (!model.WornByCharacter.TryGetValue(characterId, out items))
            {
                return null;
            }
            return items.wornItems;
        }      

        public static IEnumerable<string> GetColorsForCharacter(this ICharacterClothesModel model, CharacterConfig character)
        {
            return model.GetColorsForCharacter(character.name);
        }

        public static IEnumerable<string> GetColorsForCharacter(this ICharacterClothesModel model, string characterId)
        {
            CharacterItems items;
            if (!model.WornByCharacter.TryGetValue(characterId, out items))
            {
                return null;
            }
            return items.wornColors;
        }

        public static void SetColorsForCharacter(this ICharacterClothesModel model, CharacterConfig character, IEnumerable<string> colorIds)
        {
            model.SetColorsForCharacter(character.name, colorIds);
        }

        /// <summary>
        /// Stores the given reference as is, and that can include null. Only the entry is created
        /// on demand. The color ids are not checked.
        /// </summary>
        public static void SetColorsForCharacter(this ICharacterClothesModel model, string characterId, IEnumerable<string> colorIds)
        {
            CharacterItems items = model.GetOrCreateCharacterItems(characterId);
            items.wornColors = colorIds;
        }

        public static void SetItemsForCharacter(this ICharacterClothesModel model, CharacterConfig character, IEnumerable<string> items)
        {
            model.SetItemsForCharacter(character.name, items);
        }

        public static void SetItemsForCharacter(this ICharacterClothesModel model, string characterId, IEnumerable<string> items)
        {
            CharacterItems characterItems = model.GetOrCreateCharacterItems(characterId);
            characterItems.wornItems = items;
        }

        public static bool IsItemPurchased(this ICharacterClothesModel model, string itemId)
        {
            return model.BoughtItems.Contains(itemId);
        }

        public static bool IsColorPurchased(this ICharacterClothesModel model, string itemId)
        {
            return model.BoughtColors.Contains(itemId);
        }

        /// <summary>
        /// Finds the entry for the id, or adds a new CharacterItems under it. Its lists stay
        /// unassigned (null) until a setter fills them, so callers reading a freshly created entry
        /// get null lists.
        /// </summary>
        static CharacterItems GetOrCreateCharacterItems(this ICharacterClothesModel model, string characterId)
        {
            CharacterItems items;
            if (!model.WornByCharacter.TryGetValue(characterId, out items))
            {
                items = new CharacterItems();
                model.WornByCharacter.Add(characterId, items);
            }
            return items;
        }
    }
}
