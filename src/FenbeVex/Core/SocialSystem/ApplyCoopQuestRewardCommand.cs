/*
 * Applies the transactions given at construction as one in-game batch without dropped items, then
 * reports the claim to tracking under the label "Coop Quest". Execute always returns a result with
 * both flags set to true.
 */
#region

using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using Hollywood.Configs;

#endregion

namespace FenbeVex.Core.SocialSystem {
	public class ApplyCoopQuestRewardCommand : Command {
		public ApplyCoopQuestRewardCommand(GameResourceTransaction[] transactions) {
			this.transactions = transactions;
		}

		[Inject]
		private IResourceUtils resUtils;

		[Inject]
		private ITrackingUtilities tracking;

		[Inject]
		private Config config;

		private readonly GameResourceTransaction[] transactions;

		public override CommandResult Execute() {
			resUtils.ApplyTransactions(new TransactionBatch {
				transaction = transactions,
				type = TransactionBatchType.InGameWithoutDropItem
			});

			TrackTransaction(transactions);

			return new CommandResult(true, true);
		}

		private void TrackTransaction(GameResourceTransaction[] transaction) {
			string options = string.Empty;
			foreach (var currentTransaction in transaction) {
				// Each transaction adds its resource id and minValue to one growing string, so an
				// empty array is tracked with an empty options string.
				options += " ResourceId: " + currentTransaction.resource.id + " Value: " + currentTransaction.minValue;
			}

			tracking.RewardClaimed("Coop Quest", options);
		}
	}
}
