/*
 * Lets the player pay diamonds to end a quest's remaining timer. A diamond transaction priced from
 * the seconds left is applied as an in-game batch, then the quest's time left is skipped, and both
 * the skip and the purchase are tracked. ExecutionErrors checks the same transaction against the
 * resource model, so a caller can test affordability before Execute.
 */
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.IoC.Commands;
using FenbeVex.Utilities;

using UnityEngine;

namespace FenbeVex.Controllers.Commands.Quests
{
    public class SkipQuestTimerCommand : FenbeVex.IoC.Commands.Command
    {
        [FenbeVex.IoC.Inject]
        private IResourceUtils resUtils;

        [FenbeVex.IoC.Inject]
        private IQuestUtilities questUtils;

        [FenbeVex.IoC.Inject]
        private IGameResourceModel resModel;

        [FenbeVex.IoC.Inject]
        private FenbeVex.Configs.GameConfig gameConfig;

        [FenbeVex.IoC.Inject]
        private IGameResourceCollection gameResConfig;

        [FenbeVex.IoC.Inject]
        private ITrackingUtilities trackUtils;

        [FenbeVex.IoC.Inject]
        private ITimeProvider timeProvider;

        //INPUT
        protected QuestModel quest;

        public SkipQuestTimerCommand(QuestModel quest)
        {
            this.quest = quest;
        }

        public override CommandResult Execute()
        {
            // The price must be taken before SkipQuestTimeLeft, because it depends on the seconds
            // left; the same transaction is reused for tracking.
            var trans = SkipTransaction;

            resUtils.ApplyTransactions( new TransactionBatch(){transaction = new BaseGameTransaction[1] {trans }, type = TransactionBatchType.InGame} );
            quest.SkipQuestTimeLeft(timeProvider);

            trackUtils.QuestSkipQuestTimer(quest.config.name, questUtils.CurrentStoryQuestName);
            trackUtils.TrackPurchase("Quest Skip Timer", quest.config.name, trans);

            return new CommandResult(true, true);
        }

        public override CommandError[] ExecutionErrors
        {
            get
            {
                return resUtils.GetApplyTransactionsErrors(SkipTransaction, resModel);
            }
        }

        /// <summary>
        /// Built again on each read from the current seconds left, with the price negated so that
        /// applying it removes diamonds; a price of 5 gives a transaction of -5.
        /// </summary>
        private GameResourceTransaction SkipTransaction
        {
            get
            {
                var skipPrice = gameConfig.GetTimeSkipPrice(quest.SecondsLeft(timeProvider));
                GameResourceConfig diamond = gameResConfig.GetGameResource(FenbeVex.Enums.GameResourceEnum.Diamonds);
                return new GameResourceTransaction(diamond, skipPrice * -1);
            }
        }

    } // END CLASS
} // END NAMESPACE
