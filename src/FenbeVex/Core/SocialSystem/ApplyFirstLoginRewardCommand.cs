/*
 * Grants the first-login reward: the transactions given at construction are applied as one in-game
 * batch without dropped items, then the checkpoint model records 1 under the first-login key.
 * Execute always returns a result with both flags set to true.
 */
#region

using FenbeVex.CheckpointSystem;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using Hollywood.Configs;

#endregion

namespace FenbeVex.Core.SocialSystem {
	public class ApplyFirstLoginRewardCommand : Command {
		public ApplyFirstLoginRewardCommand(GameResourceTransaction[] transactions) {
			this.transactions = transactions;
		}

		[Inject]
		private IResourceUtils resUtils;

		[Inject]
		private Config config;

		[Inject]
		private ICheckpointModel checkPointModel;

		[Inject]
		private ITrackingUtilities tracking;

		private readonly GameResourceTransaction[] transactions;

		public override CommandResult Execute() {
			resUtils.ApplyTransactions(new TransactionBatch {
				transaction = transactions,
				type = TransactionBatchType.InGameWithoutDropItem
			});

			// Runs only after ApplyTransactions returns, so if applying throws, the checkpoint is
			// never set.
			checkPointModel.Update("FirstFaceBookLogin", 1);
	
			return new CommandResult(true, true);
		}

		private void TrackTransaction(GameResourceTransaction[] transaction) {
			string options = string.Empty;
			foreach (var currentTransaction in transaction) {
				options += " ResourceId: " + currentTransaction.resource.id + " Value: " + currentTransaction.minValue;
			}

			tracking.RewardClaimed("First Login", options);
		}
	}
}
