/*
 * Config asset for local bot users on the leaderboard, arranged in tiers. Each tier has rank-up
 * and rank-down thresholds, a number of minutes per point lost, rewards by rank and its bot user
 * entries. All of these nested types are serializable and are edited inline in the inspector.
 */
using System;
using FenbeVex.Configs;
using FenbeVex.Core.Utilities.Bridge;
using FenbeVex.UserResourceEngine.Models;

namespace FenbeVex.RomanceSystem
{
	/// <summary>
	/// Config asset for local bot users
	/// </summary>
	[Serializable]
	public class RomanceLeaderboardLocalUsersConfig : LanveTor
	{
		public RomanceLeaderboardTierConfig[] tiers;
	}

	[Serializable]
	public class RomanceLeaderboardTierConfig
	{
		public RomanceLeaderboardTier tier;
		public int rankUpThreshold;
		public int rankDownThreshold;
		public int minutesForEachPointLost;
		public RomanceLeaderboardRewardsConfig[] rewards;
		public RomanceLeaderboardUserConfig[] users;
	}

	[Serializable]
	public class RomanceLeaderboardUserConfig
	{
		/// <summary>
		/// This default name fills a newly added entry until it is edited.
		/// </summary>
		public string userName = "John Doe";
	}

	[Serializable]
	public class RomanceLeaderboardRewardsConfig
	{
		public int rank;
		public GameResourceTransaction[] resourceTransaction;
	}
}
