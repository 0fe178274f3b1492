/*
 * Grants the invite-friends reward described by a view model. It stores the reported install count
 * in the persistent social model, applies the model's resource transactions as one batch, and then
 * reports each granted resource to tracking under "Invite Accept". The command returns a
 * successful result every time, including when there is nothing to grant.
 */
using Hollywood.Views.SocialSystem;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;

namespace FenbeVex.Core.SocialSystem
{
	public class ApplyInviteFriendsRewardCommand : Command
	{
		[Inject]
		private IResourceUtils resUtils;
		[Inject]
		private ISocialSystemPersistentModel persistentModel;
		[Inject]
		private ITrackingUtilities tracking;

		private MessageCenterInviteFriendViewModel model;

		public ApplyInviteFriendsRewardCommand(MessageCenterInviteFriendViewModel model)
		{
			this.model = model;
		}

		public override CommandResult Execute()
		{
			// The install count is written before the empty check, so it is saved even when the
			// model carries no transactions.
			persistentModel.InviteInstallsCount = model.InstallsCount;

			if(model.Transactions == null || model.Transactions.Length == 0)
			{
				return new CommandResult(true, true);
			}

			resUtils.ApplyTransactions(new TransactionBatch
			{
				transaction = model.Transactions,
				type = TransactionBatchType.InGameWithoutDropItem
			});

			TrackTransaction(model.Transactions);

			return new CommandResult(true, true);
		}

		private void TrackTransaction(GameResourceTransaction[] transaction)
		{
			var rewardString = string.Empty;
			foreach(var reward in transaction)
			{
				// Each entry starts with a space, so two rewards give " ResourceId: 1 Value: 50
				// ResourceId: 2 Value: 3".
				rewardString += " ResourceId: " + reward.resource.id.ToString() + " Value: " + reward.minValue.ToString();
			}

			tracking.RewardClaimed("Invite Accept", rewardString);
		}
	}
}
