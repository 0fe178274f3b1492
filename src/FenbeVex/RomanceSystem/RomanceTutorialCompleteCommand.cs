/*
 * A command that sets TutorialModel.isComplete to true and reports success.
 * RomanceTriggerDateCommand sets the same flag when a date ends.
 */
using FenbeVex.Configs;
using FenbeVex.IoC.Commands;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
    public class RomanceTutorialCompleteCommand : Command
    {   
        [FenbeVex.IoC.Inject]
        private IRomanceModel romanceModel;
        
        public RomanceTutorialCompleteCommand()
        {
        }

        public override CommandResult Execute()
        {
            romanceModel.TutorialModel.isComplete = true; 
            return new CommandResult(true, true);
        }
    }
}
