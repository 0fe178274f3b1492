using FenbeVex.Configs;
using FenbeVex.Game.Clothes;
using System.Collections.Generic;

namespace FenbeVex.Game.Characters
{
    /// <summary>
    /// This class helps to assign clothes to the given character view based on his characterItemsConfig.
    /// </summary>
    public interface IDressUpHelper
    {
        /// <summary>
        /// Dress up the specified character with that clothes and color if they are found in the world.
        /// </summary>
        /// <param name="characterView">Character view.</param>
        void DressUpCharacter(CharacterView characterView);
        /// <summary>
        /// Uses the given lists instead of the stored outfit.
        /// </summary>
        void DressUpCharacter(CharacterView characterView, IList<ClothesConfig> clothesConfigs, IList<ColorConfig> colorConfigs);

        /// <summary>
        /// Worn clothes from the default clothes model.
        /// </summary>
        IEnumerable<ClothesConfig> GetWornClothes(CharacterConfig character);
        IEnumerable<ColorConfig> GetWornColors(CharacterConfig character);
        /// <summary>
        /// Reads from the given model instead, such as a friend's data.
        /// </summary>
        IEnumerable<ClothesConfig> GetWornClothes(CharacterConfig character, ICharacterClothesModel model);
        IEnumerable<ColorConfig> GetWornColors(CharacterConfig character, ICharacterClothesModel model);
    }
}
