/*
 * Adds starting romance data for each character in the configured romance locations that the model
 * does not yet have. Characters already present are left untouched, so running this again keeps
 * existing progress. Each new entry gets a trait dictionary seeded from the character's romance
 * config.
 */
namespace FenbeVex.RomanceSystem
{
    using FenbeVex.IoC;
    using FenbeVex.Configs;
    using FenbeVex.Utilities;
    using NodeCanvas.StateMachines;
    using NodeCanvas.Framework;
    using System.Collections.Generic;
    using System;

    public class InitRomanceCharacterTraitsAction : RomanceAction
    {
        public InitRomanceCharacterTraitsAction()
        {
        }

        protected override void OnExecute()
        {
            IList<CharacterConfig> allRomanceCharacters = GetAllRomanceCharacters();
            var tutorCharacter = model.TutorialModel.Config.datingCharacter;
            foreach (CharacterConfig characterConfig in allRomanceCharacters)
            {
                // Only missing ids get new data; existing entries are never overwritten.
                if (!model.RomanceCharacters.ContainsKey(characterConfig.id))
                {
                    RomanceCharacterData romanceCharacterData = new RomanceCharacterData();
                    romanceCharacterData.traits = new Dictionary<string, int>();

                    RomanceCharacter romanceCharacter = model.Config.romanceCharacters.Find(x => x.character == characterConfig);
                    if (romanceCharacter == null)
                    {
                        // Each location character must have a matching entry in romanceCharacters,
                        // or execution stops with this exception.
                        throw new Exception("Romance character is null for " + characterConfig.name);
                    }
                    // Only the first trait is read. The tutorial dating character starts with
                    // firstInitTraitPoints, and every other character starts with maxTraitPoints.
                    for (int i = 0; i < 1; i++)
                    {
                        RomanceTraitConfig traitConfig = romanceCharacter.traits[i];
                        // A trait entry that tests false, such as a missing one, adds nothing.
                        if (traitConfig)
                        {
                            var points = characterConfig == tutorCharacter ? model.Config.firstInitTraitPoints : model.Config.maxTraitPoints;
                            romanceCharacterData.traits.Add(traitConfig.name, points);
                        }
                    }
                    model.RomanceCharacters.Add(characterConfig.id, romanceCharacterData);
                }
            }

            EndAction(true);
        }

        /// <summary>
        /// Merges the characters of all romance locations into one list in first-seen order,
        /// skipping any character already added from an earlier location.
        /// </summary>
        private IList<CharacterConfig> GetAllRomanceCharacters()
        {
            List<CharacterConfig> allCharacters = new List<CharacterConfig>();
            foreach (var item in model.Config.romanceLocations)
            {
                foreach (var characterConfig in item.characters)
                {
                    if (!allCharacters.Contains(characterConfig))
                    {
                        allCharacters.Add(characterConfig);
                    }
                }
            }
            return allCharacters;
        }
    }
}
