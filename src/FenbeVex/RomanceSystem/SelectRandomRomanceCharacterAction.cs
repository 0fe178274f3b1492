/*
 * Chooses which character from a list to show at a location and keeps that choice in session
 * storage under a key built from the location id. A stored choice is reused while its id is still
 * in the list. Otherwise a random id is drawn, its config is stored, and the result is written to
 * the blackboard.
 */
using NodeCanvas.Framework;
using FenbeVex.Configs;
using FenbeVex.Core.StorageSystem;
using FenbeVex.IoC;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
    /// <summary>
    /// Random a character by chance to show
    /// </summary>
    public class SelectRandomRomanceCharacterAction : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<List<string>> characterIdsToMeet;
        [BlackboardOnly]
        public BBParameter<CharacterConfig> saveRandomCharacterAs;
        [BlackboardOnly]
        public BBParameter<string> locationId;

        [Inject]
        private ISessionKeyValueStorage keyValueStorage;
        [Inject]
        private ICharacterCollectionConfig characterCollectionConfig;
        
        protected override string info
        {
            get { return "Random character at " + locationId + " as " + saveRandomCharacterAs; }
        }

        protected override void OnExecute()
        {
            var characterIds = characterIdsToMeet.value;
            // There is one entry per location; for example, location id park gives
            // RomanceCharacter_park.
            var key = string.Format("RomanceCharacter_{0}", locationId.value);
            
            if (keyValueStorage.ContainsKey(key))
            {
                var savedCharacter = keyValueStorage.GetValue<CharacterConfig>(key);
                // A stored character whose id is no longer in the list falls through to a fresh
                // draw, which overwrites the key.
                string savedCharacterId = characterIds.Find(x => x == savedCharacter.id);

                if (savedCharacterId != null)
                {
                    saveRandomCharacterAs.value = savedCharacter;

                    EndAction(true);
                    return;
                }
            }

            // Integer Random.Range excludes Count, so three ids give index 0, 1 or 2.
            var index = UnityEngine.Random.Range(0, characterIds.Count);
            var randomCharacterId = characterIds[index];
            var randomCharacter = characterCollectionConfig.GetCharacterConfig(randomCharacterId);

            keyValueStorage.SetValue(key, randomCharacter);

            saveRandomCharacterAs.value = randomCharacter;
            EndAction(true);
        }
    }
}
