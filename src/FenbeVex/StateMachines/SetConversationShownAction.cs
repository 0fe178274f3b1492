/*
 * Graph action that copies a blackboard flag and conversation type into the injected view model's
 * quest state through SetConversationShow, then ends in the same call.
 */
using FenbeVex.DialogEngine.Scripts;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.IoC;
using NodeCanvas.Framework;

namespace FenbeVex.StateMachines
{
    public class SetConversationShownAction : GameAction
    {
        [Inject] private GlobalViewModel globalViewModel;
        public BBParameter<bool> isConversationShown;
        public BBParameter<ConversationTypeEnum> conversationType;

        protected override void OnExecute()
        {
            globalViewModel.quests.SetConversationShow(isConversationShown.value, conversationType.value);
            EndAction();
        }
    }
}
