/*
 * Clears every story quest's stored data, then reapplies the default values and logs that the
 * reset is done. The order matters so the defaults land on the freshly reset data.
 */
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Utilities;
using UnityEngine;

namespace FenbeVex.Controllers.Commands.Quests.Fake {
	public class FakeStoryQuestResetCommand : Command {
		[Inject] private IQuestUtilities questUtils;
		[Inject] private IStoryQuestsModel model;
		[Inject] private ILogger logger;
		
		public FakeStoryQuestResetCommand() {}

		public override CommandResult Execute() {
			model.ResetQuestVos();
			questUtils.InitStoryQuestsDefaultValues();
			logger.Log("story quest model reset - done");
			return new CommandResult(true, true);
		}

		public override CommandError[] ExecutionErrors {
			get {
				return new CommandError[0];
			}
		}
	}
}
