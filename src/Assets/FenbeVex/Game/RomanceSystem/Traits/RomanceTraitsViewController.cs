/*
 * Builds the trait rows for one romance character, sends them to a traits view, and later
 * refreshes single rows on request. Init looks up the character's trait configs and saved scores
 * and renders every row. It also caches a map from trait name to that trait's index in the config
 * array, which UpdateTrait uses to rebuild just one row. Each row's title, hidden flag and
 * progress come from the romance model's checks on the saved score. Init must therefore run before
 * UpdateTrait.
 */
using Hollywood.Views.RomanceViews;
using FenbeVex.RomanceSystem;
using FenbeVex.IoC;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.FenbeVex.Game.RomanceSystem.Traits
{
    public class RomanceTraitsViewController
    {
        [Inject] private IRomanceModel romanceModel;
        [Inject] private IRomanceCharactersLibrary romanceCharacters;

        private IRomanceTraitsView view;
        private RomanceCharacter romanceCharacter;
        private RomanceCharacterData characterData;
        private Dictionary<string, int> cachedTraitConfigs;

        public void Init(IRomanceTraitsView view, string characterId)
        {
            this.view = view;
            // A missing config throws at once, because every later step indexes into this
            // character's traits array.
            romanceCharacter = romanceCharacters.GetConfig(characterId);
            if(romanceCharacter == null)
            {
                throw new Exception($"Can't find romance character config for {characterId}");
            }
            characterData = romanceModel.GetCharacterData(characterId);
            var itemsData = GetTraits();

            // Keyed by trait name, with the array index as the value; Dictionary.Add throws if two
            // configs share a name.
            var traitConfigs = new Dictionary<string, int>();
            for (int i = 0; i < romanceCharacter.traits.Length; i++)
            {
                var traitConfig = romanceCharacter.traits[i];
                traitConfigs.Add(traitConfig.name, i);
            }
            cachedTraitConfigs = traitConfigs;

            view.SetItems(itemsData);
        }

        public void UpdateTrait(string traitId)
        {
            // Unknown trait ids are ignored and the view is left as it is.
            if(!cachedTraitConfigs.TryGetValue(traitId, out int i))
            {
                return;
            }
            var itemData = GetTraitItemData(i);
            view.SetItem(itemData);
        }

        private IList<RomanceTraitItemData> GetTraits()
        {
            var traitsData = new List<RomanceTraitItemData>();
            for (int i = 0; i < romanceCharacter.traits.Length; i++)
            {
                traitsData.Add(GetTraitItemData(i));
            }

            return traitsData;
        }

        private RomanceTraitItemData GetTraitItemData(int i)
        {
            var traitConfig = romanceCharacter.traits[i];
            // A trait with no saved entry reads as score 0, which goes through the same hidden and
            // progress checks as any other score.
            characterData.traits.TryGetValue(traitConfig.name, out int traitScore);

            var traitHidden = romanceModel.IsTraitHidden(traitScore);
            // Hidden titles use the 1-based position, so the third trait in config order shows as
            // "Hidden trait #3".
            var traitTitle = traitHidden ? $"Hidden trait #{i + 1}" : traitConfig.Title;

            var romanceModelConfig = romanceModel.Config;
            return new RomanceTraitItemData
            {
                Id = traitConfig.name,
                Icon = traitConfig.Icon,
                Title = traitTitle,
                Progress = romanceModel.GetTraitProgress(traitScore),
                Hidden = traitHidden
            };
        }
    }
}
