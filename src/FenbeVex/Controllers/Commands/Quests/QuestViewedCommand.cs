/*
 * Clears the NewQuest flag on the quest passed in and always reports success.
 */
using FenbeVex.QuestEngine.Models;
using FenbeVex.IoC.Commands;

namespace FenbeVex.Controllers.Commands.Quests
{
	public class QuestViewedCommand : FenbeVex.IoC.Commands.Command
	{
		private QuestModel quest;

		public QuestViewedCommand(QuestModel quest)
		{
			this.quest 	  = quest;
		}

		public override CommandResult Execute()
		{
            quest.NewQuest = false;
			return new CommandResult(true, true);
		}
	}
}
