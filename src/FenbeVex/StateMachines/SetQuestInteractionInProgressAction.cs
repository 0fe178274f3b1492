/*
 * Graph action that sets the quest-interaction-in-progress flag on the injected view model's quest
 * state from a blackboard bool and ends straight away.
 */
using FenbeVex.Game.ApplicationModels;
using FenbeVex.IoC;
using NodeCanvas.Framework;

namespace FenbeVex.StateMachines
{
    public class SetQuestInteractionInProgressAction : GameAction {
        [Inject] readonly GlobalViewModel globalViewModel;
        public BBParameter<bool> inProgress;
        protected override void OnExecute()
        {
            globalViewModel.quests.SetQuestInteractionInProgress(inProgress.value);
            EndAction();
        }
    }
}
