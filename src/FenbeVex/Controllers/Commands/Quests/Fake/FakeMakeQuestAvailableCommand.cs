/*
 * Resets a quest that already exists in the model: its tasks and taps are cleared, it is marked
 * Available and an event is dispatched. For a story model it also becomes the current story quest.
 * If the quest does not exist, the base Execute creates it instead.
 */
using FenbeVex.IoC.Commands;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;

namespace FenbeVex.Controllers.Commands.Quests.Fake {
	public class FakeMakeQuestAvailableCommand : MakeQuestAvailableCommand {

		public FakeMakeQuestAvailableCommand(QuestConfig questConfig, IAbstractQuestsModel quests, bool debugMode = true)
				: base(questConfig, quests, debugMode, false)
		{

		}

		public override CommandResult Execute() {
			var quest = quests.GetQuest(questConfig);
			
			if (quest != null) {
				questUtils.InitTasks(quest);
				quest.vo.taps = 0;
				quest.SetState(QuestStateEnum.Available ,timeProvider);
				if(quests is IStoryQuestsModel) {
					(quests as IStoryQuestsModel).SetCurrentStoryQuest(questConfig.id);
				}
				DispatchEvent(quest);
			} else {
				// The base result is returned unchanged in this case.
				return base.Execute();
			}

			return new CommandResult(true, true);
		}

		public override CommandError[] ExecutionErrors {
			get {
				return new CommandError[0];
			}
		}
	}
}
