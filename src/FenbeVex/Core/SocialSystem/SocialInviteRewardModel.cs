/*
 * Picks the invite-reward tier a player is working toward from the current install count. The
 * constructor rejects a null or empty tier array and orders the tiers by requiredInstalls
 * ascending. It then exposes the chosen tier, using that tier's threshold as the maximum shown
 * against the count.
 */
using System;
using FenbeVex.IoC;
using FenbeVex.Utilities;

namespace FenbeVex.Core.SocialSystem
{
	public class SocialInviteRewardModel : Injectable, ISocialInviteRewardModel
	{
		public uint MaxInstallsCount { get; private set; }
		public uint InstallsCount { get; private set; }

		public InviteFriendsRewardConfig Reward { get; private set; }

		public SocialInviteRewardModel(uint installsCount, InviteFriendsRewardConfig[] rewardConfigs)
		{
			if(rewardConfigs == null)
			{
				throw new ArgumentNullException("rewardConfigs");
			}

			if(rewardConfigs.Length == 0)
			{
				throw new ArgumentNullException("rewardConfigs.requiredInstallsRewards");
			}

			rewardConfigs.Sort((a, b) => a.requiredInstalls <= b.requiredInstalls ? -1 : 1);

			Reward = ResolveConfig(installsCount, rewardConfigs);
			InstallsCount = installsCount;
			MaxInstallsCount = Reward.requiredInstalls;
		}

		private static InviteFriendsRewardConfig ResolveConfig(uint installsCount, InviteFriendsRewardConfig[] rewardConfigs)
		{
			for(int i = 0; i < rewardConfigs.Length; i++)
			{
				var config = rewardConfigs[i];
				// Takes the first tier whose threshold is still above the count. With tiers 5, 10
				// and 20, seven installs pick 10, and 25 installs fall through to the last tier,
				// 20.
				if(config.requiredInstalls > installsCount)
				{
					return config;
				}
			}

			return rewardConfigs.Last();
		}
	}
}
