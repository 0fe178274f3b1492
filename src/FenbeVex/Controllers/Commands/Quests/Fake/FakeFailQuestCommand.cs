/*
 * Marks a quest as failed and then applies the config's questFailedTransaction as an in-game
 * batch. Unlike the other commands here it derives directly from Command, and it never reports
 * execution errors.
 */
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;

namespace FenbeVex.Controllers.Commands.Quests.Fake {
	public class FakeFailQuestCommand : Command {
		[Inject] private ITimeProvider timeProvider;
		[Inject] private IResourceUtils resUtils;

		private QuestModel questModel;

		public FakeFailQuestCommand(QuestModel quest) {
			questModel = quest;
		}

		public override CommandResult Execute() {
			questModel.SetState(QuestStateEnum.Failed, timeProvider);

			var tr = new TransactionBatch() {
					transaction = questModel.config.questFailedTransaction,
					type = TransactionBatchType.InGame
			};
			resUtils.ApplyTransactions(tr);

			return new CommandResult(true, true);
		}

		public override CommandError[] ExecutionErrors {
			get {
				return new CommandError[0];
			}
		}
	}
}
