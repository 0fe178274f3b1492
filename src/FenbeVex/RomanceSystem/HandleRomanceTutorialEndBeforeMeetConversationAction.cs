/*
 * Graph action that stores the tutorial's dating character in the saveCharacterAs blackboard
 * variable. It then runs a tutorial meet command for that character through the injected command
 * executor before ending.
 */
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.IoC;
using NodeCanvas.Framework;

namespace FenbeVex.RomanceSystem
{
    public class HandleRomanceTutorialEndBeforeMeetConversationAction : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> saveCharacterAs;
        
        [Inject]
        private ICommandExecutor commandExecutor;
        
        protected override string info => "Handle end before meet conversation and save " + saveCharacterAs;

        protected override void OnExecute()
        {
            saveCharacterAs.value = model.TutorialModel.Config.datingCharacter;
            var command = new RomanceTutorialMeetCommand(saveCharacterAs.value);
            // Inject is called before Execute so the command's own dependencies are in place when
            // it runs.
            command.Inject();
            commandExecutor.Execute(command);
            EndAction();
        }
    }
}
