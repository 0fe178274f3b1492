/*
 * Accepts a quest directly and never reports execution errors. It reinitialises the quest's tasks,
 * resets the tap count to zero and sets the state to Accepted. For story quests it also makes this
 * quest the current story quest.
 */
using FenbeVex.IoC.Commands;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.Utilities.RandomGenerators;

namespace FenbeVex.Controllers.Commands.Quests.Fake {
	public class FakeAcceptQuestCommand : AcceptQuestCommand
	{

		/// <summary>
		/// The random generator argument is not stored, and the base receives null for its second
		/// argument.
		/// </summary>
		public FakeAcceptQuestCommand(QuestModel quest, IRandomGenerator rnd, IQuestsModel questsModel) : base(quest, null) {
			this.questsModel = questsModel;
		}

		public override CommandResult Execute() {
			questUtils.InitTasks(quest);
			quest.vo.taps = 0;
			quest.SetState(QuestStateEnum.Accepted ,timeProvider);

			if(quest.config.type == QuestTypeEnum.Story) { 
					questsModel.StoryQuestModel.SetCurrentStoryQuest(quest.config.id);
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
