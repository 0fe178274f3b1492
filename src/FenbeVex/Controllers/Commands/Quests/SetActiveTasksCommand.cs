/*
 * Writes the given active-task count straight into the quest's value object, with no range check,
 * and always reports success.
 */
using FenbeVex.IoC.Commands;
using FenbeVex.QuestEngine.Models;

namespace FenbeVex.Controllers.Commands.Quests
{
    public class SetActiveTasksCommand : Command
    {
        private QuestModel quest;
        private int activeTasks;

        public SetActiveTasksCommand(QuestModel quest, int activeTasks)
        {
            this.quest = quest;
            this.activeTasks = activeTasks;
        }

		public override CommandResult Execute()
        {
            quest.vo.activeTasks = activeTasks;

			return new CommandResult (true, true);
        }
    }
}
