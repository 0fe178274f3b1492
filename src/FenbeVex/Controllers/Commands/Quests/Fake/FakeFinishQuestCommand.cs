using FenbeVex.IoC.Commands;
using FenbeVex.QuestEngine.Models;

namespace FenbeVex.Controllers.Commands.Quests.Fake {
	public class FakeFinishQuestCommand : FinishQuestCommand {
		/// <summary>
		/// Passes null and false to FinishQuestCommand and reports no execution errors.
		/// </summary>
		public FakeFinishQuestCommand(QuestModel quest) : base(quest, null, false) {

		}

		public override CommandError[] ExecutionErrors {
			get {
				return new CommandError[0];
			}
		}
	}
}
