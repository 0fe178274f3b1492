using FenbeVex.Configs;
using FenbeVex.Game.Clothes;
using System;
using System.Collections.Generic;

namespace FenbeVex.Game.Characters
{
    /// <summary>
    /// Creates a character game object based in his model
    /// </summary>
    public interface ICharacterFactory
    {
        /// <summary>
        /// Loads the bundle asynchronously; onDone gets the view when ready.
        /// </summary>
        void LoadBundleAndCreateCharacter(CharacterConfig config, Action<CharacterView> onDone);

        /// <summary>
        /// Dresses the character with the given clothes and colors instead of its worn set.
        /// </summary>
        void LoadBundleAndCreateCharacter(CharacterConfig config, IList<ClothesConfig> clothesConfigs,
            IList<ColorConfig> colorConfigs, Action<CharacterView> onDone);

        /// <summary>
        /// Creates the character.
        /// </summary>
        /// <returns>The character.</returns>
        /// <param name="characterConfig">Character config.</param>
        CharacterView CreateCharacter(CharacterConfig characterConfig);
        /// <summary>
        /// Synchronous variant that applies worn clothes.
        /// </summary>
        CharacterView CreateCharacterWithClothes(CharacterConfig config);
    }
}
