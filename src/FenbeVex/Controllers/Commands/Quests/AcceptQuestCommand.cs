/*
 * Moves a quest into the Accepted state, optionally charging a list of game resources as one
 * in-game transaction batch, and records tracking that tells a first accept apart from a re-accept
 * after the quest had failed or been collected. ExecutionErrors gathers every failed precondition:
 * character availability, the current state, the cooldown, whether the optional resources can be
 * applied, and the Accepted-state resource conditions. Execute makes none of these checks itself.
 * It reads the previous state before changing it, because the tracking branch depends on it, and
 * ends by dispatching the quest's event through the base class.
 */
using System.Collections.Generic;
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.UserSystem;
using FenbeVex.Utilities;

namespace FenbeVex.Controllers.Commands.Quests
{
    using QuestEngine.Utilities;

    public class AcceptQuestCommand : BaseQuestCommand
    {
        [Inject] protected IQuestUtilities questUtils;
        [Inject] protected IQuestsModel questsModel;
        [Inject] protected UserDataModel user;
        [Inject] protected IResourceUtils resUtils;
        [Inject] protected ITimeProvider timeProvider;

        [Inject] protected IGameResourceModel resModel;

        [Inject] protected ITrackingUtilities trackUtils;

        protected QuestModel quest;
        /// <summary>
        /// Optional resources charged on accept. Null means nothing is applied or tracked as a
        /// purchase. An empty list still applies an empty batch and still makes a purchase tracking
        /// call.
        /// </summary>
        private IList<GameResource> gameResources;

        public AcceptQuestCommand(QuestModel quest, IList<GameResource> resources = null)
        {
            this.quest = quest;
            gameResources = resources;
        }

        public override CommandResult Execute()
        {
            // This is captured before SetState overwrites it. A previous state of Failed or
            // Collected turns the tracking below into a re-accept.
            var oldState = quest.State;
            quest.SetState(QuestStateEnum.Accepted, timeProvider);
            if (gameResources != null)
            {
                // Each amount goes into its transaction unchanged. ActivateQuestCommand, by
                // contrast, negates its requirement amounts.
                var transactions = gameResources.Select(x => x.resource.ToTransaction(x.amount))
                    .ToArray();
                resUtils.ApplyTransactions(new TransactionBatch
                {
                    transaction = transactions,
                    type = TransactionBatchType.InGame
                });
            }

            // A first accept comes from None or Available, the only other states that validation
            // allows. Failed and Collected count as re-accepts, and each case reports the purchase
            // under its own label.
            if (oldState != QuestStateEnum.Failed && oldState != QuestStateEnum.Collected)
            {
                trackUtils.QuestAccept(quest.config.name, questUtils.CurrentStoryQuestName, quest.IsTappable());
                if (gameResources != null)
                {
                    trackUtils.TrackPurchase("Dialog Accept Quest", quest.config.name, gameResources);
                }
            }
            else
            {
                trackUtils.QuestReAccept(quest.config.name, questUtils.CurrentStoryQuestName, quest.IsTappable());
                if (gameResources != null)
                {
                    trackUtils.TrackPurchase("Dialog Re-Accept Quest", quest.config.name, gameResources);
                }
            }

            DispatchEvent(quest);
            return new CommandResult(true, true);
        }

        public override CommandError[] ExecutionErrors
        {
            get
            {
                // Checks do not stop at the first failure, so every reason is reported together.
                // An empty array means no check failed.
                var errors = new List<CommandError>();
                var questConfig = quest.config;
                if (!quest.CharacterAvailable(user))
                {
                    errors.Add(new QuestError(questConfig, quest.State,
                        string.Format("Character {0} for quest {1} not available",
                            questConfig.affiliatedCharacter.characterName, questConfig.name)));
                }

                // A quest can be accepted when it is fresh (None or Available), and also again
                // from Failed or Collected.
                var isValidState = quest.State == QuestStateEnum.Available || quest.State == QuestStateEnum.Failed ||
                                   quest.State == QuestStateEnum.Collected || quest.State == QuestStateEnum.None;
                if (!isValidState)
                {
                    errors.Add(new QuestError(questConfig, quest.State,
                        string.Format("Quest {0} is in wrong state: {1}", questConfig.name, quest.State)));
                }

                // Any nonzero remaining time blocks acceptance, whatever the current state is.
                if (quest.SecondsLeft(timeProvider) != 0)
                {
                    var errorMsg = string.Format("{0} Quest {1} cooldown is not yet over", questConfig.type,
                        questConfig.name);
                    errors.Add(new QuestError(questConfig, quest.State, errorMsg));
                }

                //if part of quest for cost or reward, additional purchasing resources are required, maybe even condition resources
                if (gameResources != null)
                {
                    // Affordability is checked only when resources were passed in. These errors
                    // are added alongside the state errors rather than replacing them.
                    var transactions = gameResources.Select(x => (GameResourceTransaction) x).ToArray();
                    errors.AddRange(resUtils.GetApplyTransactionsErrors(transactions, resModel));
                }

                // The resource conditions for the Accepted state are always checked, whether or
                // not any resources were passed in.
                errors.AddRange(resUtils.GetQuestStateErrors(quest.config, QuestStateEnum.Accepted, resModel, questsModel));
                return errors.ToArray();
            }
        }
    }
}
