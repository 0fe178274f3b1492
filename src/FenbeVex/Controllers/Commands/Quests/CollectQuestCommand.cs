/*
 * Closes out a quest when the player collects it: it applies any pending resources, decides
 * whether the quest counts as collected or failed, grants rewards and missing clues, and resets
 * the per-run counters on the quest's vo. It then sets the new state, refreshes grind and story
 * quest selection, and records tappable completions. Execute runs these steps in a fixed order, so
 * each step sees the effects of the steps before it. ExecutionErrors checks the quest state and
 * whether the rewards can be applied before Execute is allowed to run. Subclasses change only the
 * transaction batch type used for the main rewards.
 */
using System.Collections.Generic;
using FenbeVex.CheckpointSystem;
using FenbeVex.Enums;
using System;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.Configs;
using FenbeVex.LocationSystem;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using FenbeVex.Utilities.RandomGenerators;
using FenbeVex.RewadsSystem;
using FenbeVex.Game.QuestSystem.Utilities;

namespace FenbeVex.Controllers.Commands.Quests
{
	public class CollectQuestCommand : BaseQuestCommand
	{
		
		[Inject] protected IResourceUtils resUtils;
		[Inject] protected ICheckpointModel checkpoints;
		[Inject] protected IGameResourceModel resModel;
		[Inject] IGameResourceCollection allGameResources;
		[Inject] private ITrackingUtilities trackUtils;
		[Inject] private IQuestsModel questsModel;
		[Inject] private IQuestUtilities questUtils;
		[Inject] private IGrindQuestUpdater grindQuestUpdater;
		[Inject] protected ITimeProvider timeProvider;
		[Inject] private IRandomGenerator random;
		[Inject] private RewardsSystemUtils rewardUtils;
		[Inject] private ICharacterCollectionConfig allCharacters;
		[Inject] protected GameConfig gameConfig;
		[Inject] private LocationModel locationModel;	
		[Inject] private LocationConfigCollection locationConfig;


		protected QuestModel quest;
		protected IList<GameResource> pendingResources;
		protected bool debugForceCompletion;
		protected bool debugSkipQuestUpdating;
		protected bool dispatchEvent;

		public CollectQuestCommand(QuestModel quest, 
			IList<GameResource> pendingResources = null, 
			bool debugForceCompletion = false, 
			bool debugSkipQuestUpdating = false, 
			bool dispatchEvent = true)
		{
			this.quest = quest;
			this.debugForceCompletion = debugForceCompletion;
			this.debugSkipQuestUpdating = debugSkipQuestUpdating;
			this.pendingResources = pendingResources;
			this.dispatchEvent = dispatchEvent;
		}

		#region implemented abstract members of BaseCommand

		public override CommandResult Execute()
		{
			List<BaseGameTransaction> transations = new List<BaseGameTransaction>();

			// Pending resources are applied as a Pending batch before IsQuestComplete is evaluated
			// below, so they are already in place when completion is checked against resUtils.
			if (pendingResources != null)
			{
				GameResourceTransaction[] pendingResourceTransaction = pendingResources
				                                                       .Select((GameResource x) => x.resource.ToTransaction(x.amount))
				                                                       .ToArray();
				transations = transations.Concat(pendingResourceTransaction);
				resUtils.ApplyTransactions(new TransactionBatch()
				                          {
					                          transaction = transations.ToArray(), 
					                          type = TransactionBatchType.Pending
				});

				if(pendingResources!=null)
					trackUtils.TrackPurchase("Dialog Collect Quest", this.quest.config.name, pendingResources);
			}


			// A Story quest that is the last of its FTUE season marks the FTUE as done even if the
			// quest ends up Failed.
			if (this.quest.config.type == QuestTypeEnum.Story &&
			    questUtils.LastQuestOfFtueSeason(this.quest))
			{
				this.questsModel.ftueCompleted = true;
			}
			
			bool questComplete = this.quest.IsQuestComplete(checkpoints, resUtils, gameConfig);
			// A debug-forced completion is treated as Collected, but questComplete stays false and
			// is still passed to GetRewards.
			QuestStateEnum newState = debugForceCompletion || questComplete ? QuestStateEnum.Collected : QuestStateEnum.Failed;

			List<BaseGameTransaction> gameResourceTransaction = new List<BaseGameTransaction>();
			
			// Rewards are computed only when the quest is Collected at this point. A failed quest
			// that is later promoted by canFailAndComplete gets no rewards from this step.
			if (newState == QuestStateEnum.Collected)
			{
				CharacterConfig attachedCharacter = quest.GetAttachedCharacter(allCharacters);
				GameResourceTransaction[] rewards = quest.config.GetRewards(questComplete, quest.Progress, allGameResources, gameConfig, resUtils, rewardUtils, resModel, random, attachedCharacter);
				gameResourceTransaction = gameResourceTransaction.Concat(rewards);
			}
			
			trackUtils.QuestCollect(this.quest.config.name, questUtils.CurrentStoryQuestName, newState == QuestStateEnum.Collected, this.quest.vo.collectedHearts, this.quest.IsTappable());
			
			// Rotates through the configured conversations. For example, with 3 conversations and
			// dialogIndex 2, the next index is (2+1)%3 = 0. A null or empty list leaves the index
			// unchanged.
			if (this.quest.config.GetConversations() != null && this.quest.config.GetConversations().Length > 0)
				this.quest.vo.dialogIndex = (this.quest.vo.dialogIndex + 1) % this.quest.config.GetConversations().Length;
			
			this.quest.vo.taps = 0;
			this.quest.vo.characterAttachedId = null;
			this.quest.vo.collectedHearts = 0;
			// The promotion below happens after rewards are decided and skips
			// timesQuestCompleted++. It still lets the clue grant run.
			if (newState == QuestStateEnum.Failed)
			{
				if (quest.config.canFailAndComplete)
				{
					newState = QuestStateEnum.Collected;
					trackUtils.QuestCollect(this.quest.config.name, questUtils.CurrentStoryQuestName, true, this.quest.vo.collectedHearts, this.quest.IsTappable());
				}
			}
			else
			{
				this.quest.vo.timesQuestCompleted++;
			}
			
			List<BaseGameTransaction> clueGameResourceTransaction = new List<BaseGameTransaction>();
			
			if (newState == QuestStateEnum.Collected)
			{
				GameResourceConfig[] clues = quest.config.clues;
				if (clues != null && clues.Length > 0)
				{
					// Grants one unit of each clue the player does not yet hold. For example, with
					// clues A (held 2) and B (held 0), only B gets +1.
					foreach (GameResourceConfig clue in clues)
					{
						if (resUtils.GetValue(clue) <= 0)
						{
							clueGameResourceTransaction.Add( new GameResourceTransaction(clue, 1));
						}
					}
				}
			}
			// Main rewards use the overridable batch type. Clues always go in a separate InGame
			// batch.
			resUtils.ApplyTransactions(new TransactionBatch()
			                           {
				                           transaction = gameResourceTransaction.ToArray(), 
				                           type = this.GetTransactionType()
			                           });
			resUtils.ApplyTransactions(new TransactionBatch()
			                           {
				                           transaction = clueGameResourceTransaction.ToArray(), 
				                           type = TransactionBatchType.InGame
			                           });
			
			
			
			// quest.State reflects newState from here on. The Failed check below depends on this.
			this.quest.SetState(newState, timeProvider);
			
			
			#region trigger update of grind quests
			
			if (quest.config.type == QuestTypeEnum.Grind)
			{
				// OneFriendCoopQuest is written only for coop quests. For other quests it keeps
				// whatever value it already had.
				if (quest.config.isCoop)
				{
					grindQuestUpdater.OneFriendCoopQuest = quest.config.requiredNumberOfFriends == 1;
				}
				
				// The completion timestamp is stored before the two updater calls, so they see
				// this quest as just completed.
				questsModel.grindQuestModel.questToCompletedTimestamp[quest.config.id] = timeProvider.Timestamp;
				
				grindQuestUpdater.UpdateSelectableGrindQuests(questsModel.grindQuestModel, this.quest.config.id, this.quest.config.relationshipCharacter.id);
				grindQuestUpdater.UpdateGrindQuest(questsModel.grindQuestModel, this.quest.config.relationshipCharacter.id);
			}
			
			#endregion
			
			questUtils.CheckAndRunEventTriggers();
			
			if (this.quest.State == QuestStateEnum.Failed || quest.config.type == QuestTypeEnum.Repeatable || quest.config.type == QuestTypeEnum.Grind)
			{
				ResetJustQuestEventVarsForTaskPins(quest);
			}
			
			if (!debugSkipQuestUpdating)
			{
				this.questUtils.UpdateAvailableStoryQuest(this.quest);
			}
			
			if (this.quest.IsTappable())
			{
				// tappableQuestsModel is created on first use, because it may be null in loaded
				// data.
				this.questsModel.tappableQuestsModel = this.questsModel.tappableQuestsModel ?? new TappableQuestsModel();
				this.questsModel.tappableQuestsModel.questsCompleteInThePeriod++;
				this.questsModel.tappableQuestsModel.AddCompletedQuest(this.quest.config.id, this.timeProvider.Timestamp);
			}
			
			if (dispatchEvent)
			{
				DispatchEvent(quest);
			}		

			SaveLastQuestsLastScene();
			return new CommandResult(isSuccessful: true, isFlushAllow: true);
		}

		/// <summary>
		/// Stores the current location's scene name in QuestCurrentLocationId unless that scene is
		/// the poker scene. The step does nothing when there is no current location id.
		/// </summary>
		private void SaveLastQuestsLastScene()
		{
			if (!string.IsNullOrEmpty(locationModel.CurrentLocationId))
			{
				LocationConfig currentLocationConfig = locationConfig.GetLocationConfig(locationModel.CurrentLocationId);

				if(currentLocationConfig.SceneName != SceneName.PokerScene.ToString()){
					locationModel.QuestCurrentLocationId = currentLocationConfig.SceneName;
				}
					
			}
		}

		/// <summary>
		/// Overridden by CollectQuestWithoutDropItemCommand to change the batch type of the main
		/// reward transactions.
		/// </summary>
		protected virtual TransactionBatchType GetTransactionType()
		{
			return TransactionBatchType.InGame;
		}

		/// <summary>
		/// Clears per-run task and pin progress so Failed, Repeatable and Grind quests start their
		/// next run from scratch. InitTasks runs before spawnedTaskPins and taskIndex are reset.
		/// </summary>
		private void ResetJustQuestEventVarsForTaskPins(QuestModel quest)
		{
			quest.vo.collectedHearts = 0;
			quest.vo.completedTasks = 0;
			quest.vo.taps = 0;
			quest.vo.spentRelationship = false;
			questUtils.InitTasks(quest);
			quest.vo.spawnedTaskPins = new List<int>();
			quest.vo.taskIndex = 0;
			quest.vo.spentEnergy = 0;
		}

		public override CommandError[] ExecutionErrors
		{
			get
			{
				// Any state other than Finished returns a single state error. Otherwise the
				// rewards are computed the same way Execute computes them, and resUtils reports
				// whether they can be applied.
				if(quest.State != QuestStateEnum.Finished || quest.State == QuestStateEnum.Collected)
					return new CommandError[]{new QuestError(quest.config, 
						                                    quest.State,
						                                    "Quest is in wrong state, can not apply reward. " + quest.config.title + " " + quest.State.ToString())};
			
				bool questComplete = quest.IsQuestComplete(checkpoints, resUtils, gameConfig);
				CharacterConfig attachedCharacter = quest.GetAttachedCharacter(allCharacters);
				GameResourceTransaction[] rewards = quest.config.GetRewards(questComplete, quest.Progress, allGameResources, gameConfig, resUtils, rewardUtils, resModel, random, attachedCharacter);
				return resUtils.GetApplyTransactionsErrors(rewards, resModel);
			}
		}

		/// <summary>
		/// Execute changes the quest, the resources and the models, so the command always asks to
		/// be flushed.
		/// </summary>
		public override bool ShouldFlush {
			get {
				return true;
			}
		}
		#endregion
	}


}
