/*
 * Derives co-op quest bonus rewards from a quest's base reward transactions. The constructor picks
 * a player bonus fraction from the co-op config by the quest's required friend count and keeps the
 * config's friend bonus. The getters then build new transaction arrays and leave the base rewards
 * unchanged.
 */
using System;
using FenbeVex.Configs;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.UserResourceEngine.Models;

namespace FenbeVex.Core.SocialSystem
{
	public class QuestBonusRewardModel
	{
		private readonly GameResourceTransaction[] rewards;
		private readonly float playerBonus;
		private readonly float friendBonus;

		public QuestBonusRewardModel(GameResourceTransaction[] rewards, QuestConfig config, CoopQuestsConfig coopQuestsConfig)
		{
			this.rewards = rewards;
			var playerCount = config.requiredNumberOfFriends;

			// A friend count of N reads entry N-1, so 2 friends uses
			// additionalPlayersBonusReward[1]. A count of zero, or one beyond the array, leaves
			// both bonuses at zero.
			if(playerCount > 0 && playerCount <= coopQuestsConfig.additionalPlayersBonusReward.Length)
			{
				playerBonus = coopQuestsConfig.additionalPlayersBonusReward[playerCount - 1];
				friendBonus = coopQuestsConfig.friendBonusReward;
			}
			else
			{
				playerBonus = 0;
			}
		}

		public GameResourceTransaction[] GetPlayerBonusRewards()
		{
			// The bonus is added to 1. A 0.25 bonus on a base value of 100 gives
			// Convert.ToInt32(125f) = 125, and with no bonus the values stay as they are.
			return GetBonusReward(1 + playerBonus);
		}

		public GameResourceTransaction[] GetFriendBonusRewards()
		{
			return GetFriendRewards(friendBonus);
		}

		public float GetPlayerBonus()
		{
			return playerBonus;
		}

		public float GetFriendBonus()
		{
			return 5;
		}

		private GameResourceTransaction[] GetBonusReward(float value)
		{
			var newRewards = new GameResourceTransaction[rewards.Length];
			for(int i = 0; i < rewards.Length; i++)
			{
				var oldReward = rewards[i];
				newRewards[i] = new GameResourceTransaction(oldReward.resource, Convert.ToInt32(oldReward.Value * value));
			}
			return newRewards;
		}

		private GameResourceTransaction[] GetFriendRewards(float value)
		{
			var newRewards = new GameResourceTransaction[rewards.Length];
			for(int i = 0; i < rewards.Length; i++)
			{
				var oldReward = rewards[i];
				newRewards[i] = new GameResourceTransaction(oldReward.resource, Convert.ToInt32(value));
			}
			return newRewards;
		}
	}
}
