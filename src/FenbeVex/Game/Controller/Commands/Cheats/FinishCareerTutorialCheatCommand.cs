/*
 * Cheat that completes the career tutorial. It sets every checkpoint in
 * CareerTutorialModel.CHECKPOINTS to 1, then sets each quest in QUEST_IDS to Collected through a
 * FakeQuestsViewHelper, in array order. Finally base.Execute records the cheat by class name.
 */
using FenbeVex.CheckpointSystem;
using FenbeVex.Controller;
using FenbeVex.Configs;
using FenbeVex.Game.CareerSystem;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.QuateVel.View;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;

namespace FenbeVex.Game.Controller.Commands.Cheats
{
    public class FinishCareerTutorialCheatCommand : CheatCommand
    {

        [Inject]
        private ICheckpointModel checkpoints;

        [Inject]
        private IQuestCollectionConfig questCollection;

        [Inject]
        private ICommandExecutor commandExecutor;

        public FinishCareerTutorialCheatCommand() : base()
        {
        }

        public override CommandResult Execute()
        {
            foreach (var checkpoint in CareerTutorialModel.CHECKPOINTS)
            {
                checkpoints.Update(checkpoint, 1);
            }
            var count = CareerTutorialModel.QUEST_IDS.Length;
            for (var i = 0; i < count; i++)
            {
                // Only the final quest passes update as true; with three IDs, only index 2 does.
                CollectQuest(CareerTutorialModel.QUEST_IDS[i], i == count - 1);
            }
            base.Execute();
            return new CommandResult(true, true);
        }

        private void CollectQuest(int questId, bool update)
        {
            // Each quest gets a fresh helper that is injected by hand, and the quest model and
            // executor are resolved on every call.
            var helper = new FakeQuestsViewHelper();
            helper.Inject();
            var quest = questCollection.GetQuestById(questId);
            var model = this.Resolve<IQuestsModel>();
            var commandExecutor = this.Resolve<ICommandExecutor>();
            helper.SetQuestState(model, commandExecutor, quest, QuestStateEnum.Collected, update, 1f);
        }
    }
}
