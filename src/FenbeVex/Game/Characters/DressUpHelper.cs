/*
 * Dresses a character view from saved state. It looks up the character's config, reads the worn
 * clothes and colour ids from the global dress-up model, and maps them to configs through the
 * clothes and colours libraries. Restrictions then drop clothes that clash on a slot, fill empty
 * mandatory slots from the character's default clothes, and add default colours for any missing
 * colour category. Only after that is the view cleared and rebuilt. The GetWorn* methods use the
 * character's default clothes or colours when the model returns null ids; their overloads read
 * from a given clothes model instead of the global one.
 */
using System.Collections.Generic;
using FenbeVex.Configs;
using FenbeVex.Game.Clothes;
using FenbeVex.IoC;
using FenbeVex.Utilities;
using Hollywood.Configs;
using Hollywood.Models;
using UnityEngine;

namespace FenbeVex.Game.Characters
{
    public class DressUpHelper : Injectable, IDressUpHelper
    {
        [Inject]
        private GlobalModel globalModel;
        [Inject]
        private IClothesLibrary clothesLibrary;
        [Inject]
        private IColorsLibrary colorsLibrary;
        [Inject]
        private IDressUpRestrictions dressUpRestrictions;
        [Inject]
        private Config config;

        public void DressUpCharacter(CharacterView characterView)
        {
            CharacterConfig characterConfig = config.Characters.GetCharacterConfig(characterView.CharacterId);
            IEnumerable<string> wornClothesIds = globalModel.dressUpModel.GetItemsForCharacter(characterConfig);
            IEnumerable<string> wornColorsIds = globalModel.dressUpModel.GetColorsForCharacter(characterConfig);
            // A null clothes id list from the model is passed on as null, so the overload below
            // wears the full default outfit; a null colour id list becomes an empty list and the
            // default colours are filled in by the restriction step.
            IList<ClothesConfig> wornClothesConfig = wornClothesIds == null ? null : new List<ClothesConfig>(clothesLibrary.GetConfigs(wornClothesIds));
            IList<ColorConfig> wornColorsConfig = wornColorsIds == null ? new List<ColorConfig>() : new List<ColorConfig>(colorsLibrary.GetConfigs(wornColorsIds));

            DressUpCharacter(characterView, wornClothesConfig, wornColorsConfig);
        }

        public void DressUpCharacter(CharacterView characterView, IList<ClothesConfig> clothesConfigs, IList<ColorConfig> colorConfigs)
        {
            CharacterConfig characterConfig = config.Characters.GetCharacterConfig(characterView.CharacterId);

            // Duplicates are removed before mandatory slots are filled. Only the first item to
            // claim any slot bit stays, so a clash is settled by list order and not by which item
            // is mandatory.
            IList<ClothesConfig> wornClothes = dressUpRestrictions.RemoveClothesDuplicates(clothesConfigs ?? GetWornClothes(characterConfig).ToList());
            IList<ColorConfig> wornColors = colorConfigs ?? GetWornColors(characterConfig).ToList();

            // A character with no defaults gets an empty array, so the restriction steps add
            // nothing and a mandatory slot can stay empty.
            ClothesConfig[] defaultClothes = characterConfig.DefaultClothes ?? new ClothesConfig[0];
            ColorConfig[] defaultColors = characterConfig.DefaultColors ?? new ColorConfig[0];

            // The restriction steps append to the lists in place. The counts below are read
            // afterwards so that any added defaults are dressed too.
            dressUpRestrictions.WearMissingClothes(ref wornClothes, defaultClothes, characterConfig.MandatorySlots);
            dressUpRestrictions.SetMissingColors(ref wornColors, defaultColors);

            int wornClothesCount = wornClothes.Count;
            int wornColorsCount = wornColors.Count;

            // The view is cleared first so nothing from the previous outfit survives. Clothes are
            // then added in list order: kept items first, then any filled-in defaults.
            characterView.RemoveAllClothes();

            for (int i = 0; i < wornClothesCount; i++)
            {
                characterView.AddClothes(wornClothes[i]);
            }

            for (int i = 0; i < wornColorsCount; i++)
            {
                characterView.AddColor(wornColors[i]);
            }
        }

        public IEnumerable<ClothesConfig> GetWornClothes(CharacterConfig character)
        {
            CharacterClothesModel clothesModel = globalModel.dressUpModel;
            IEnumerable<string> wornClothesIds = clothesModel.GetItemsForCharacter(character);

            // ?? binds tighter than ?:, so only null ids fall back to the defaults. An empty id
            // list yields whatever the library returns for no ids, not the default outfit.
            return wornClothesIds == null ? character.DefaultClothes ?? new ClothesConfig[0] : clothesLibrary.GetConfigs(wornClothesIds);
        }

        public IEnumerable<ColorConfig> GetWornColors(CharacterConfig character)
        {
            CharacterClothesModel clothesModel = globalModel.dressUpModel;
            IEnumerable<string> wornColorIds = clothesModel.GetColorsForCharacter(character);

            return wornColorIds == null ? character.DefaultColors ?? new ColorConfig[0] : colorsLibrary.GetConfigs(wornColorIds);
        }

        /// <summary>
        /// Same lookup as above, but against the given model rather than globalModel.dressUpModel,
        /// so another player's stored outfit can be resolved.
        /// </summary>
        public IEnumerable<ClothesConfig> GetWornClothes(CharacterConfig character, ICharacterClothesModel model)
        {
            IEnumerable<string> wornClothesIds = model.GetItemsForCharacter(character);

            return wornClothesIds == null ? character.DefaultClothes ?? new ClothesConfig[0] : clothesLibrary.GetConfigs(wornClothesIds);
        }

        public IEnumerable<ColorConfig> GetWornColors(CharacterConfig character, ICharacterClothesModel model)
        {
            IEnumerable<string> wornColorIds = model.GetColorsForCharacter(character);

            return wornColorIds == null ? character.DefaultColors ?? new ColorConfig[0] : colorsLibrary.GetConfigs(wornColorIds);
        }
    }
}
