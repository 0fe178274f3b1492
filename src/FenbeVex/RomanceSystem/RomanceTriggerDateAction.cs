/*
 * Triggers a date for the blackboard character by executing a RomanceTriggerDateCommand and ends
 * with success in the same call.
 */
using NodeCanvas.Framework;
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.IoC;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
    public class RomanceTriggerDateAction : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;

        [Inject]
        private ICommandExecutor commandExecutor;
        
        protected override string info
        {
            get { return "Trigger date action for " + character; }
        }

        protected override void OnExecute()
        {
            // Passes null and zeros here, whereas ShowRomanceMilestoneLevelupPopupAction passes
            // its reward list in the second place.
            var cmd = new RomanceTriggerDateCommand(character.value, null, 0, 0);
            cmd.Inject();
            commandExecutor.Execute(cmd);
            EndAction(true);
        }
    }
}
