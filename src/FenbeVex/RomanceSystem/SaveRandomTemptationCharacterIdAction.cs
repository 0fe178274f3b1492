/*
 * Chooses a random temptation character among those who are not dating and have a zero breakup
 * counter, then records the choice through a RomanceTemptationCharacterCommand.
 */
using NodeCanvas.Framework;
using FenbeVex.Controller;
using FenbeVex.IoC;
using UnityEngine;
using System.Collections.Generic;

namespace FenbeVex.RomanceSystem
{
    public class SaveRandomTemptationCharacterIdAction : RomanceAction
    {
        [Inject]
        private ICommandExecutor commandExecutor;

        protected override string info
        {
            get { return "Save random temptation character id"; }
        }

        protected override void OnExecute()
        {
            // Find characters that are not dating and have no break up counter
            var availableIds = new List<string>();
            foreach (KeyValuePair<string, RomanceCharacterData> kvp in model.RomanceCharacters)
            {
                var characterData = kvp.Value;
                // Both conditions must hold, so a character with dateState None but breakupCounter
                // 1 is skipped.
                if (characterData.dateState == RomanceDateState.None && characterData.breakupCounter == 0)
                {
                    var id = kvp.Key;
                    availableIds.Add(id);
                }
            }

            // Select a random character id
            var count = availableIds.Count;
            // With no eligible character, no command runs, yet the task still succeeds. Integer
            // Random.Range excludes the maximum, so with 4 ids the index is 0 to 3.
            if (count > 0)
            {
                var index = Random.Range(0, count);
                var id = availableIds[index];
                var cmd = new RomanceTemptationCharacterCommand(id);
                cmd.Inject();
                commandExecutor.Execute(cmd);
            }

            // Move to the next step
            EndAction(true);
        }
    }
}
