using System;
using System.Linq;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using System.Collections.Generic;

namespace FenbeVex.Core.SocialSystem
{
	/// <summary>
	/// Combines the invite rewards for milestones crossed between two install counts.
	/// </summary>
	public class AccumulatedSocialInviteRewardModel
	{
		public readonly GameResourceTransaction[] RewardTransactions;
		public readonly uint MaxInstallsCount;
		public readonly uint InstallsCount;

		public AccumulatedSocialInviteRewardModel(uint previousInstallsCount, uint currentInstallsCount, InviteFriendsRewardConfig[] rewardConfigs)
		{
			if (rewardConfigs == null) {
				throw new ArgumentNullException("rewardConfigs is null");
			}
			if (rewardConfigs.Length == 0) {
				// This throws ArgumentNullException for an empty array even though the argument is
				// not null.
				throw new ArgumentNullException("no rewardConfigs found");
			}

			var resourceToValueDictionary = new Dictionary<GameResourceConfig, int>();
			var orderedRewardConfigs = rewardConfigs.OrderBy(x => x.requiredInstalls);
			foreach (var rewardConfig in orderedRewardConfigs) {
				// Only milestones in the range (previous, current] are paid out, so each one pays
				// once; for example, previous 2 and current 5 pays milestones 3 to 5.
				if (rewardConfig.requiredInstalls <= previousInstallsCount || rewardConfig.requiredInstalls > currentInstallsCount) { continue; }

				foreach (var transaction in rewardConfig.transactions) {
					if (resourceToValueDictionary.ContainsKey(transaction.resource)) {
						// add value to already collected resource reward
						resourceToValueDictionary[transaction.resource] += transaction.Value;
					} else {
						// add value for new resource reward
						resourceToValueDictionary[transaction.resource] = transaction.Value;
					}
				}
			}

			// convert back to dictionary to array for constructor
			var transactions = new List<GameResourceTransaction>();
			foreach (var resourceToValuePair in resourceToValueDictionary) {
				transactions.Add(new GameResourceTransaction(resourceToValuePair.Key, resourceToValuePair.Value));
			}

			// set model values
			RewardTransactions = transactions.ToArray();
			// The configs are read in reverse order as given, without sorting, so they must
			// already be in ascending order; a milestone that equals the count counts as reached.
			MaxInstallsCount = GetLastReachedMileStoneMaxInstalls(currentInstallsCount, rewardConfigs);
			// The count shown is capped at that milestone.
			InstallsCount = currentInstallsCount < MaxInstallsCount ? currentInstallsCount : MaxInstallsCount;
		}


		private static uint GetLastReachedMileStoneMaxInstalls(uint installsCount, InviteFriendsRewardConfig[] rewardConfigs)
		{
			foreach (var rewardConfig in rewardConfigs.Reverse())
			{
				if (rewardConfig.requiredInstalls <= installsCount)
				{
					return rewardConfig.requiredInstalls;
				}
			}

			return rewardConfigs.Last().requiredInstalls;
		}
	}
}
