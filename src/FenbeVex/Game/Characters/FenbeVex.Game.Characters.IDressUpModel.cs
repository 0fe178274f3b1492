/*
 * Holds one character's worn clothes and colours. SetClothes and the Replace and Remove calls
 * change them, ClothesUpdated and ColorsUpdated announce the changes, and IsWorn and CanRemove
 * query them.
 */
using FenbeVex.Configs;
using FenbeVex.Game.Clothes;
using System;
using System.Collections.Generic;

namespace FenbeVex.Game.Characters
{
    public interface IDressUpModel
    {
        event Action ClothesUpdated;
        event Action ColorsUpdated;

        IEnumerable<ClothesConfig> Items { get; }
        IEnumerable<ColorConfig> Colors { get; }
        CharacterConfig CharacterConfig { get; }

        void SetClothes(IEnumerable<ClothesConfig> newItems);
        void ReplaceClothes(ClothesConfig newItem);
        void ReplaceClothes(IEnumerable<ClothesConfig> newItems);
        void ReplaceColor(ColorConfig newItem);
        void ReplaceColors(IEnumerable<ColorConfig> newColors);
        void RemoveClothes(ClothesConfig item);


        bool IsWorn(ClothesConfig item);
        bool IsWorn(ColorConfig item);
        /// <summary>
        /// CanRemove exists only for clothing items; colours have no removal query.
        /// </summary>
        bool CanRemove(ClothesConfig item);
    }
}
