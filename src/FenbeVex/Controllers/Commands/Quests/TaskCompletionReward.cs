/*
 * Holds the transactions granted on completing a quest task, as built by
 * GetTransactionPerTaskCompletion.
 */
using FenbeVex.UserResourceEngine.Models;

namespace FenbeVex.Controllers.Commands.Quests {
	public class TaskCompletionReward {
		public GameResourceTransaction[] transactions;
	}
}
