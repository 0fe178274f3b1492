using FenbeVex.IoC.Commands;
using FenbeVex.QuestEngine.Models;

namespace FenbeVex.Controllers.Commands.Quests.Fake {
	public class FakeActivateQuestCommand : ActivateQuestCommand {
		/// <summary>
		/// Reuses ActivateQuestCommand, passing null for its other three arguments, and reports no
		/// execution errors.
		/// </summary>
		public FakeActivateQuestCommand(QuestModel quest) : base(quest, null, null, null) {
		}

		public override CommandError[] ExecutionErrors {
			get {
				return new CommandError[0];
			}
		}
	}
}
