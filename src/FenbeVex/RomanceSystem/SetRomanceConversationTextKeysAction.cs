/*
 * Loads the localization key map for a character's conversation template. It finds the character's
 * entry in the romance config, parses the JSON text of its text keys into a string dictionary, and
 * saves the dictionary to the blackboard.
 */
using NodeCanvas.Framework;
using FenbeVex.Configs;
using FenbeVex.Localization;
using FenbeVex.Utilities;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
    /// <summary>
    /// Set the localization key dictionary for the text in conversation dialog template
    /// </summary>
    public class SetRomanceConversationTextKeysAction : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;
        [BlackboardOnly]
        public BBParameter<Dictionary<string, string>> setJsonDictonaryAs;

        protected override string info
        {
            get
            {
                return "Set " + setJsonDictonaryAs + " for " + character;
            }
        }

        protected override void OnExecute()
        {
            // No entry, or an entry without text keys, leaves the blackboard value as it was, and
            // the task still succeeds.
            var romanceCharacter = model.Config.romanceCharacters.Find(x => x.character == character.value);

            if (romanceCharacter != null)
            {
                var localizationKeys = romanceCharacter.textKeys;

                if (localizationKeys != null)
                {
                    // The text must be a flat JSON object of string pairs; for example, {"a":"b"}
                    // gives one entry mapping a to b. Malformed JSON makes JsonConvert throw.
                    var dictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(localizationKeys.text);
                    setJsonDictonaryAs.value = dictionary;
                }
            }

            EndAction(true);
        }
    }
}
