/*
 * Handles a tap on a named tappable object. Taps are counted within a cooldown period kept in the
 * tappable quests model. Every Nth tap of the period grants a final reward and is tracked; any
 * other tap grants one of two per-tap reward sets at random. The rewards are applied as an in-game
 * transaction batch. ExecutionErrors refuses a tap while the period is still open and one more tap
 * would exceed the configured maximum. Both paths share IsNewPeriod, which compares the current
 * timestamp with the period start plus the cooldown.
 */
using UnityEngine;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.Configs;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Utilities.RandomGenerators;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.QuestEngine.Models;
using FenbeVex.Utilities;
using FenbeVex.UserResourceEngine.Models;

namespace FenbeVex.Game.Tappables
{
	public class TappableObjectClickCommand : Command
	{
		[Inject]
		private IRandomGenerator random;
		[Inject]
		private GameConfig gameConfig;
		[Inject]
		private IGameResourceCollection resources;
		[Inject]
		protected IResourceUtils resUtils;
		[Inject]
		protected IQuestsModel quests;
		[Inject]
		protected ITimeProvider timeProvider;
		[Inject]
		protected ITrackingUtilities tracking;
		[Inject]
		protected FenbeVex.QuestEngine.Utilities.IQuestUtilities questUtils;
        [Inject]
        protected LocationSystem.LocationModel locationModel;

        private string objectName;

        public TappableObjectClickCommand(string objectName)
        {
            this.objectName = objectName;
        }

        /// <summary>
        /// True once the current time reaches the period start plus the cooldown. For example, a
        /// start of 1000 and a cooldown of 3600 give a deadline of 4600, so a timestamp of 4600 or
        /// later opens a new period.
        /// </summary>
        private bool IsNewPeriod
		{
			get
			{
				var model = quests.tappableQuestsModel;
				int periodDeadline = model.firstTappableClickInThePeriodTimestamp + gameConfig.tappableConfig.maxTappableObjectsCooldownSec;
				return timeProvider.Timestamp >= periodDeadline;
			}
		}

		public override CommandResult Execute()
		{
			// The counter is raised first. If the period has expired, the block below resets it to
			// 1, so this tap counts as the first of a fresh period that starts now.
			quests.tappableQuestsModel.tappableClicksInThePeriod++;
			if (IsNewPeriod)
			{
				quests.tappableQuestsModel.firstTappableClickInThePeriodTimestamp = timeProvider.Timestamp;
				quests.tappableQuestsModel.tappableClicksInThePeriod = 1;
			}

			GameResourceTransaction[] rewards;
			// Every tappableObjectClickAmount-th tap in the period earns the final reward. With an
			// amount of 5, taps 5 and 10 leave a remainder of 0, and every other tap gets a random
			// reward.
			int result = quests.tappableQuestsModel.tappableClicksInThePeriod % gameConfig.tappableConfig.tappableObjectClickAmount;
			if (result == 0)
			{
				rewards = gameConfig.tappableConfig.tappableObjectFinalReward;
                // The tracking id joins the current location id and the object name with an
                // underscore, and the current story quest name is reported alongside it.
                tracking.TappableObjectCompleted(locationModel.CurrentLocationId + "_" + objectName, questUtils.CurrentStoryQuestName);
            }
			else
			{
				// A NextFloat below 0.5 picks the second per-tap reward set; otherwise the first
				// set is used.
				rewards = random.NextFloat() < 0.5f
					? gameConfig.tappableConfig.tappableObjectRandomRewardPerTap2
					: gameConfig.tappableConfig.tappableObjectRandomRewardPerTap1;
			}
			resUtils.ApplyTransactions(new TransactionBatch
			{
				transaction = rewards,
				type = TransactionBatchType.InGame
			});
			return new CommandResult(true, true);
		}

		public override CommandError[] ExecutionErrors
		{
			get
			{
				// If the period has expired, Execute restarts the count, so no limit applies.
				// Otherwise this tap must not push the count past maxTappableObjectsClicksAmount:
				// with a maximum of 10 and 10 taps already recorded, the 11th tap is refused.
				bool isNewPeriod = IsNewPeriod;
				// Check executability here
				if (!isNewPeriod && (quests.tappableQuestsModel.tappableClicksInThePeriod + 1) > gameConfig.tappableConfig.maxTappableObjectsClicksAmount)
				{
					return new CommandError[] { new CommandError("Tappable objects cooldown is not over") };
				}
				return new CommandError[0];
			}
		}
	}
}
