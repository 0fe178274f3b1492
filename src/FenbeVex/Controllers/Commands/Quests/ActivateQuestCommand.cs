/*
 * Moves a quest into the Active state by applying up to three resource batches in a fixed order.
 * First comes an optional activation price, charged only when its amount is negative. Next come
 * the resources chosen in the premium option, applied as a PendingApply batch. Last come the
 * quest's own Active-state requirements, deducted by negating their amounts. It then tracks the
 * purchases and the event start, spawns the next window of tasks and advances the task index
 * cyclically, stores the attached character id, and dispatches the quest event. ExecutionErrors
 * validates the attached character, the price, the cooldown and whether current plus pending
 * resources cover the requirements.
 */
using System;
using System.Collections.Generic;
using FenbeVex.Configs;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.Game.QuestSystem.Utilities;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.QuestEngine;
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
    public class ActivateQuestCommand : BaseQuestCommand
    {
        private QuestModel quest;
        /// <summary>
        /// Id of a character to attach. Null skips every character check, and Execute then writes
        /// null into the quest's attached id.
        /// </summary>
        private string characterAttachedId;
        /// <summary>
        /// Optional activation cost. Execute applies it only when its amount is negative, but it is
        /// validated and tracked as a purchase whenever it is non-null.
        /// </summary>
        private QuestConditionGameResource activateQuestConditionPrice;
        /// <summary>
        /// Resources picked in the premium option. During validation their amounts count toward the
        /// Active-state requirements.
        /// </summary>
        private IList<GameResource> pendingGameResources;

        [Inject] protected IQuestUtilities questUtils;
        [Inject] ICharacterCollectionConfig allCharacters;
        [Inject] IResourceUtils resUtils;
        [Inject] protected ITimeProvider timeProvider;
        [Inject] ITrackingUtilities trackUtils;
        [Inject] IGameResourceModel resModel;
        [Inject] IQuestsModel quests;
        [Inject] UserDataModel userDataModel;
        [Inject] Game.GameResourceSystem.Configs.IGameResourceCollection allGameResources;

        public ActivateQuestCommand(QuestModel questModel, QuestConditionGameResource activateQuestConditionPrice = null,
            IList<GameResource> pendingGameResources = null, string characterAttachedId = null)
        {
            quest = questModel;
            this.characterAttachedId = characterAttachedId;
            this.activateQuestConditionPrice = activateQuestConditionPrice;
            this.pendingGameResources = pendingGameResources;
        }

        public override CommandResult Execute()
        {
            //first we pay with what we needed to pay
            if (activateQuestConditionPrice != null && activateQuestConditionPrice.amount < 0)
            {
                // Paying with relationship level is recorded on the quest model before the charge
                // is applied.
                if (activateQuestConditionPrice.resource.type == GameResourceType.RelationshipLevel)
                {
                    quest.SpentRelationshipToComplete = true;
                }
                var transaction = activateQuestConditionPrice.resource.ToTransaction(activateQuestConditionPrice.amount);
                resUtils.ApplyTransactions(new TransactionBatch
                {
                    transaction = new[] {transaction},
                    type = TransactionBatchType.InGame
                });
            }

            //then we take what the player selected in the enlarge quest premium option
            if (pendingGameResources != null)
            {
                // Only a non-empty selection marks the premium option as chosen. An empty list
                // still produces an empty PendingApply batch and a purchase tracking call.
                if (pendingGameResources.Count > 0)
                {
                    quest.vo.premiumOptionInArrivalConversationSelected = true;
                }

                var transactions = pendingGameResources.Select(x => x.resource.ToTransaction(x.amount)).ToArray();
                resUtils.ApplyTransactions(new TransactionBatch
                {
                    transaction = transactions,
                    type = TransactionBatchType.PendingApply
                });
            }

            //finally the ammount of resources needed for the beggining of the quest
            var resourceRequiredForEvent = quest.config.GetResourceConditionsForState(QuestStateEnum.Active);
            // Requirement amounts are positive, as the validation comparison shows, and are
            // negated here to deduct them. For example, a condition of 50 becomes a transaction of
            // -50.
            var transacti = resourceRequiredForEvent.Select(x => new GameResourceTransaction(x.resource, -x.amount))
                .ToArray();
            resUtils.ApplyTransactions(new TransactionBatch
            {
                transaction = transacti,
                type = TransactionBatchType.InGame
            });

            // Tracking checks only that a price was given, so a price with a non-negative amount
            // is tracked even though it was never applied.
            if (activateQuestConditionPrice != null)
            {
                trackUtils.TrackPurchase("Activate Quest", quest.config.name,
                    activateQuestConditionPrice.ToGameResource());
            }

            if (pendingGameResources != null)
            {
                trackUtils.TrackPurchase("Dialog Activate Quest", quest.config.name,
                    pendingGameResources);
            }

            trackUtils.QuestEventStarted(quest.config.name, questUtils.CurrentStoryQuestName);

            var vo = quest.vo;
            // Spawns activeTasks tasks starting at taskIndex, then moves taskIndex past them
            // modulo the task count, so the next activation continues from there. For example,
            // index 4 with 2 active tasks out of 5 gives a new index of 1.
            quest.DispatchOnSpawnTasks(vo.taskIndex, vo.activeTasks);
            // This guard keeps the modulo away from zero; with no tasks the index is left
            // unchanged.
            if (vo.tasksProgress.Length > 0)
                quest.vo.taskIndex = (vo.taskIndex + vo.activeTasks) % vo.tasksProgress.Length;

            quest.vo.characterAttachedId = characterAttachedId;
            quest.SetState(QuestStateEnum.Active, timeProvider);
            // This flag stays set afterwards. Validation uses it to skip the cooldown check for a
            // quest that is Accepted but has already been activated.
            quest.vo.activated = true;
            DispatchEvent(quest);
            return new CommandResult(true, true);
        }

        public override CommandError[] ExecutionErrors
        {
            get
            {
                var errors = new List<CommandError>();
                if (characterAttachedId != null)
                {
                    var characterId = characterAttachedId;
                    // The configuration found by id is later compared with == against the quest's
                    // attachable entries.
                    var characterConfig =
                        allCharacters.characters.Find(x => x.id == characterId);

                    AttachableCharacter attachableCharacter = null;
                    // A missing list adds this error, and because attachableCharacter then stays
                    // null, a second "not present" error is also added below.
                    if (quest.config.attachableCharacters == null)
                    {
                        errors.Add(new CharacterError(
                            CharacterError.ErrorType.CharacterNotPresentInQuest,
                            "Attachable characters not defined"));
                    }

                    else
                    {
                        attachableCharacter =
                            quest.config.attachableCharacters.Find(x => x.character == characterConfig);
                    }
                    if (attachableCharacter == null)
                    {
                        errors.Add(new CharacterError(
                            CharacterError.ErrorType.CharacterNotPresentInQuest,
                            "Character " + characterConfig.name + " not present in quest"));
                    }

                    // Only an Unlocked character can be attached; every other state is rejected.
                    if (userDataModel.GetCharacterState(characterId).state != FenbeVex.Game.Characters.CharacterState.Unlocked)
                    {
                        errors.Add(new CharacterError(
                            CharacterError.ErrorType.CharacterDisabled,
                            "Character " + characterConfig.name + " is in improper state"));
                    }

                    if (attachableCharacter != null)
                    {
                        // The relationship level is checked only when the character appears in the
                        // quest's attachable list, since the required level comes from that entry.
                        var characterExperienceResource =
                            resUtils.GetValue(characterConfig.relationShipLevel);

                        if (characterExperienceResource < attachableCharacter.requiredRelationshipLevel)
                        {
                            errors.Add(new CharacterError(
                                CharacterError.ErrorType.RelationshipLevelTooLow,
                                "Character " + characterConfig.name + " realtionship level is too low"));
                        }
                    }

                    // Any repeatable quest record already holding this character id blocks the
                    // attachment.
                    var characterAlreadyUsed = quests.repeatableQuestsModel.questVos.Contains(x =>
                        x.characterAttachedId == characterId);
                    if (characterAlreadyUsed)
                    {
                        errors.Add(new CharacterError(
                            CharacterError.ErrorType.CharacterUsedInOtherQuest,
                            "Character " + characterConfig.name + " already present in another quest"));
                    }
                }

                if (activateQuestConditionPrice != null)
                {
                    // The price is validated with its amount as given, including a non-negative
                    // amount that Execute would not apply.
                    errors.AddRange(resUtils.GetApplyTransactionsErrors(
                        activateQuestConditionPrice.resource.ToTransaction(activateQuestConditionPrice.amount),
                        resModel));
                }

                // This branch is intentionally empty. A quest that was already activated and is
                // currently Accepted skips the cooldown check, while every other quest must have
                // no time left.
                if (quest.vo.activated && quest.State == QuestStateEnum.Accepted)
                {
                }
                else if (quest.SecondsLeft(timeProvider) != 0)
                {
                    var errorMsg = string.Format("{0} Quest {1} cooldown is not yet over", quest.config.type,
                        quest.config.name);
                    errors.Add(new QuestError(quest.config, quest.State, errorMsg));
                }

                var resourceRequiredForEvent = quest.config.GetResourceConditionsForState(QuestStateEnum.Active);
                foreach (var item in resourceRequiredForEvent)
                {
                    // Pending resources of the same kind are added to the current value before the
                    // comparison. For example, holding 30 with 25 pending against a requirement of
                    // 50 gives 55 and passes. With only 10 pending it gives 40 and reports a
                    // shortfall of 10.
                    var resourceIntValue = resUtils.GetValue(item.resource);
                    if (pendingGameResources != null)
                    {
                        var list = pendingGameResources.FindAll(x => x.resource == item.resource);
                        foreach (var el in list)
                        {
                            resourceIntValue += el.amount;
                        }
                    }

                    if (resourceIntValue < item.amount)
                    {
                        var errorMsg = string.Format(
                            "Quest: {0}, Not enough resource. userResourceValue: {1},  resourceRequiredForEvent, {2}",
                            quest.config.name, resourceIntValue, item.amount);
                        // This branch runs only when the value is below the requirement, so
                        // Math.Abs yields the positive shortfall.
                        errors.Add(new ResourceError(item.resource, Math.Abs(item.amount - resourceIntValue),
                            errorMsg));
                    }
                }

                // State conditions are checked for Accepted, not Active, matching the call in
                // AcceptQuestCommand.
                errors.AddRange(resUtils.GetQuestStateErrors(quest.config, QuestStateEnum.Accepted, resModel, quests));

                return errors.ToArray();
            }
        }

        /// <summary>
        /// Both flush flags are overridden to return true for this command.
        /// </summary>
        public override bool ForceFlush => true;

        public override bool ShouldFlush => true;
    }
}
