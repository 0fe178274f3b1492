/*
 * Merges a reward list and a relationship point change into one batch and applies it through the
 * resource utilities. A null list counts as empty and zero points add no entry, so two rewards
 * plus 15 points make a three-entry batch.
 */
using System.Collections.Generic;
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;

namespace FenbeVex.RomanceSystem
{
	public class RomanceAddRewardsHelper
	{
		[Inject]
		private IResourceUtils resUtils;

		public RomanceAddRewardsHelper()
		{
		}
		
		public void AddRewards(CharacterConfig character, IList<GameResourceTransaction> rewards, int relationshipPoints)
		{
			var rewardList = new List<GameResourceTransaction>();

			if (rewards != null)
			{
				rewardList.AddRange(rewards);
			}

			if (relationshipPoints != 0)
			{
				var reward1 = new GameResourceTransaction
				{
					minValue = relationshipPoints,
					resource = character.relationShipPoints
				};
				rewardList.Add(reward1);
			}
			
			var reward = new TransactionBatch();
			reward.type = TransactionBatchType.InGameWithoutDropItem;
			reward.transaction = rewardList.ToArray();
			resUtils.ApplyTransactions(reward);
		}
	}
}
