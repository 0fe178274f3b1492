/*
 * Graph action that prepares the pre-meet tutorial step. It copies the new-user phone conversation
 * and the phone character from the tutorial config into two blackboard variables.
 */
using FenbeVex.Configs;
using FenbeVex.DialogEngine.Scripts;
using NodeCanvas.Framework;

namespace FenbeVex.RomanceSystem
{
    public class InitRomanceTutorialBeforeMeetAction : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<Conversation> saveConversationAs;
        [BlackboardOnly]
        public BBParameter<CharacterConfig> saveCharacterAs;

        protected override string info => "Init before meet and save " + saveConversationAs + " and " + saveCharacterAs;

        protected override void OnExecute()
        {
            // Both values are written before EndAction, so later graph nodes see them already set.
            saveConversationAs.value = model.TutorialModel.Config.newUsersPhoneConversation;
            saveCharacterAs.value = model.TutorialModel.Config.phoneCharacter;
            
            EndAction();
        }
    }
}
