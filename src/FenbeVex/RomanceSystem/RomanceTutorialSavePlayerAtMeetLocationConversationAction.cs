/*
 * Tutorial graph action that copies the player-at-meet-location conversation from the tutorial
 * config into the saveConversationAs blackboard variable and ends at once.
 */
using FenbeVex.DialogEngine.Scripts;
using NodeCanvas.Framework;

namespace FenbeVex.RomanceSystem
{
    public class RomanceTutorialSavePlayerAtMeetLocationConversationAction : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<Conversation> saveConversationAs;

        protected override string info => "Save player at meet location conversation as " + saveConversationAs;

        protected override void OnExecute()
        {
            saveConversationAs.value = model.TutorialModel.Config.playerAtMeetLocationConversation;
            EndAction();
        }
    }
}
