/*
 * Handles one tap on a quest task pin. Each tap advances the task's progress, pays one energy and
 * may grant per-tap rewards. On the tap that completes a task it grants completion rewards,
 * chooses how many further tasks to spawn and either finishes the quest or dispatches the spawn.
 * Rewards are withheld for the clue pin once it has been rewarded, but energy is still spent.
 * ExecutionErrors checks the same transactions beforehand, adding the completion reward when the
 * tap will complete the task.
 */
using System;
using System.Collections.Generic;
using System.Text;
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.Enums;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.Game.QuestSystem.Utilities;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using FenbeVex.Utilities.RandomGenerators;
using UnityEngine;

namespace FenbeVex.Controllers.Commands.Quests {
	public class ExecuteQuestTaskCommand : BaseQuestCommand {
		[Inject] protected ITrackingUtilities trackUtils;
		[Inject] protected IResourceUtils resUtils;
		[Inject] protected IQuestUtilities questUtils;
		[Inject] protected IRandomGenerator rnd;
		[Inject] protected IGameResourceModel resModel;
		[Inject] protected IGameResourceCollection gameResources;
		[Inject] private ITimeProvider timeProvider;
		[Inject] private ILogger logger;
		[Inject] protected GameConfig gameConfig;
		

		/// <summary>
		/// Set by Execute so the caller can read afterwards whether this task is at or past its
		/// maximum progress.
		/// </summary>
		public bool taskComplete;
		protected QuestModel questModel;
		protected int taskId;
		protected Vector3 spawnPosition;
		/// <summary>
		/// May be null. When set, the pin can still be tapped after its task is at max, and the
		/// item is granted once on the completing tap.
		/// </summary>
		protected GameResourceConfig discoveryItem;
		protected TaskPinType taskPinType;


		public ExecuteQuestTaskCommand(
				QuestModel quest, int taskId, Vector3 spawnPosition, 
				TaskPinType taskPinType,
				GameResourceConfig discoveryItem) {
			this.questModel = quest;
			this.taskId = taskId;
			this.spawnPosition = spawnPosition;
			this.discoveryItem = discoveryItem;
			this.taskPinType = taskPinType;
		}

		/// <summary>
		/// Steps run in a fixed order: progress, discovery item, per-tap rewards, energy, then
		/// completion handling.
		/// </summary>
		public override CommandResult Execute() {
			var vo = questModel.vo;			

			var taskProgress = vo.tasksProgress[taskId];
			var reachedMaxThisTap = false;
			if (taskProgress.currentProgress < taskProgress.maxProgress) {
				taskProgress.currentProgress++;
				reachedMaxThisTap = taskProgress.currentProgress == taskProgress.maxProgress;
			} else {
				// A task already at max can only be tapped again if it carries a discovery item;
				// otherwise the tap is rejected with an exception.
				if (discoveryItem == null) {
					throw new Exception("Task " + taskId + " of quest " + questModel.config.name + 
						" is complete. You can not increment progress");
				}
			}

			// The discovery item is granted only on the tap that brings the task to max.
			if (discoveryItem != null && reachedMaxThisTap) {
				ApplyTransactions(new[]{ new GameResourceTransaction(discoveryItem, 1)  });
			}

			// The per-tap property draws a new random reward each time it is read, so it is read
			// once here to keep the applied rewards and the energy lookup consistent.
			var transactionsPerTap = TransactionsPerTap;
			var canGiveRewards = CanGiveRewards;
			
			if(canGiveRewards) {
				ApplyTransactions(transactionsPerTap);
			}


			// Energy is paid and counted as spent even when rewards are withheld, so a rewarded
			// clue pin still moves the quest toward its energy goal.
			var energyTransaction = transactionsPerTap.Find(x => x.resource.id == (int) GameResourceEnum.Energy);

			if (energyTransaction != null) {
				if (!canGiveRewards) {
					ApplyTransactions(new[]{ energyTransaction });
				}
				// The energy entry is -1, so each tap adds 1 to spentEnergy.
				vo.spentEnergy += Math.Abs(energyTransaction.Value);
			}


			taskComplete = taskProgress.currentProgress >= taskProgress.maxProgress;
			// Requiring reachedMaxThisTap stops extra taps on a finished discovery pin from
			// counting the task twice.
			if (taskComplete && reachedMaxThisTap) {
				// completedTasks is checked before it is incremented, so with no other condition
				// met the 1st, 3rd and 5th completions are tracked and the 2nd and 4th are not.
				if (vo.completedTasks % 2 == 0 || 
				    questModel.vo.spentEnergy >= questModel.config.energyRequired ||
				    CluePin) {
					TrackTaskPinCompleted("Completed Task [" + (vo.completedTasks + 1) + "] for", taskId);
				}
				vo.completedTasks++;
				vo.spawnedTaskPins.Add(taskId);
	
				// Completion rewards scale with maxProgress, so a task that takes more taps pays
				// more.
				var taskCompletionReward = GetTransactionPerTaskCompletion(taskProgress.maxProgress);
				if (canGiveRewards) {
					ApplyTransactions(taskCompletionReward.transactions);
					// Setting this flag makes CanGiveRewards false for the clue pin, so its
					// rewards are paid once per quest.
					if (CluePin) {
						vo.clueTaskRewarded = true;
					}
				}
				
				vo.activeTasks--;
				questModel.DispatchOnTaskComplete(taskId);

				int _amountTasksToSpawn = 1;

				// While two or more tasks are unfinished, one new task is spawned. When the pin at
				// index 0 is completed and other tasks are still active, nothing is spawned.
				if (!AllTasksExceptOneIsComplete) {
					if (vo.taskIndex + _amountTasksToSpawn > vo.tasksProgress.Length) {
						_amountTasksToSpawn = vo.tasksProgress.Length - vo.taskIndex;
					}
					//prevent spawning too many tasks on second quest load
					else if (vo.taskIndex == 0 && vo.activeTasks > 0) {
						_amountTasksToSpawn = 0;
					}
				}
				else {
					//reset progress of completed tasks
					vo.tasksProgress.ForEach(x => 
					{
						// Once at most one task is unfinished, finished tasks are reset to zero
						// progress so they can be spawned and tapped again.
						if(x.IsComplete)
							x.currentProgress = 0;			
					});
				}
				
				var oldTaskIndex = vo.taskIndex;
				// The index wraps around the task list; with 4 tasks, index 3 plus 1 spawn gives
				// 0.
				vo.taskIndex = (vo.taskIndex + _amountTasksToSpawn) % vo.tasksProgress.Length;

				// Reaching the energy goal finishes the quest instead of spawning new pins.
				if(questModel.vo.spentEnergy >= questModel.config.energyRequired) {
					questUtils.FinishQuest (questModel, null, resUtils, timeProvider, trackUtils);
					DispatchEvent(questModel);
				} else {
					vo.activeTasks += _amountTasksToSpawn;
					questModel.DispatchOnSpawnTasks(oldTaskIndex, _amountTasksToSpawn);

					// The quest must keep at least one active pin, otherwise the player could no
					// longer progress.
					if (vo.activeTasks == 0) {
						throw new Exception("Amount of tasks can not be zero " + questModel.config.name + " Spent energy: " + questModel.vo.spentEnergy + " Task index " + vo.taskIndex + " Original task index " + oldTaskIndex);
					}

				}
			}

			return new CommandResult(true, true);
		}

		protected virtual QuestVO.TaskProgress GetTakProgress() {
			return questModel.vo.tasksProgress[taskId];
		}

		/// <summary>
		/// Desperate pins use their own cash modifier; every other pin type uses the standard one.
		/// </summary>
		protected virtual int GetTaskCompletionCashRewardModifier() {
			if(taskPinType == TaskPinType.Desperate) {
				return gameConfig.taskDesperateCompletionCashRewardModifier;
			} else {
				return gameConfig.taskCompletionCashRewardModifier;
			}
		}

		protected virtual int GetTaskCompletionXpRewardModifier() {
			if(taskPinType == TaskPinType.Desperate) {
				return gameConfig.taskDesperateCompletionXpRewardModifier;
			} else {
				return gameConfig.taskCompletionXpRewardModifier;
			}
		}
		
		protected virtual GameResourceConfig[] GetRewardsPerTap() {
			return gameConfig.rewardsPerTap;
		}

		protected virtual void InitTaskProgresss() {}

		/// <summary>
		/// Below full quest progress, a desperate pin adds desperatePinsValue - 1 to the desperate
		/// count on top of the usual completedTasks increment. At progress 1 it throws, since no
		/// pin should still be tappable.
		/// </summary>
		protected virtual void HandleTaskComplete(float questProgress) {
			if (questProgress < 1) {
				if(taskPinType == TaskPinType.Desperate) {
					questModel.vo.completedDesperateTasks += gameConfig.desperatePinsValue - 1; // - 1 cause completedTasks is incremented
				}
				questModel.vo.completedTasks++;
			}
			else {
				throw new Exception("Error in Task " + taskId + " of quest " + questModel.config.name + ". Progress is 1 but user is able to click on task pins.");
			}
		}

		/// <summary>
		/// Returns a flat 1 whatever transactions are passed.
		/// </summary>
		protected virtual int GetEnergyPerTap(GameResourceTransaction[] transactionsPerTap) {
			return 1;
		}

		private void TrackTaskPinCompleted(string text, int taskId)
		{
			// Tracking is sent only for quests configured for detailed task pin tracking.
			if (questModel.config.detailedTrackingTaskPins)
			{
				trackUtils.TrackTaskPinsDetailed(text + " " + questModel.config.id);
			}
		}

		/// <summary>
		/// Any pin other than the clue pin always gives rewards.
		/// </summary>
		private bool CanGiveRewards
		{
			get
			{
				var canGiveRewards = true;

				if (CluePin)
				{
					canGiveRewards = !questModel.vo.clueTaskRewarded;
				}
				
				return canGiveRewards;
			}
		}

		/// <summary>
		/// The clue pin is the task whose index equals the config's discovery item index.
		/// </summary>
		private bool CluePin
		{
			get
			{
				return questModel.config.GetDiscoveryItemIndex() == taskId;
			}
		}

		private bool AllTasksComplete
		{
			get
			{
				var allComplete = !questModel.vo.tasksProgress.Contains(x => !x.IsComplete);
				return allComplete;
			}
		}
		
		/// <summary>
		/// True when at most one task is unfinished: with 4 tasks, 3 complete gives true. A single
		/// task always gives true.
		/// </summary>
		private bool AllTasksExceptOneIsComplete {
			get {
				var completedTasks = questModel.vo.tasksProgress.FindAll(x => x.IsComplete).ToArray();
				return completedTasks.Length >= questModel.vo.tasksProgress.Length - 1;
			}
		}

		public override CommandError[] ExecutionErrors {
			get {
				var errors = new CommandError[0];

				var transactions = new List<GameResourceTransaction>(TransactionsPerTap);

				var vo = questModel.vo;
				var taskProgress = vo.tasksProgress[taskId];
				// For example, at progress 2 of max 3 the tap will complete the task, so the
				// completion reward is included in the check.
				var taskIsCompletingUponExecution = taskProgress.currentProgress + 1 >= taskProgress.maxProgress;
				
				if (taskIsCompletingUponExecution) {
					transactions = transactions.Concat(GetTransactionPerTaskCompletion(taskProgress.maxProgress).transactions);
				}
				errors = resUtils.GetApplyTransactionsErrors(transactions.ToArray(), resModel);

				return errors;
			}

		}

		/// <summary>
		/// Starts from the config's fixed task pin rewards and adds cash and experience scaled by
		/// tap count and the player's level multiplier.
		/// </summary>
		public TaskCompletionReward GetTransactionPerTaskCompletion(int clicks) {
			var lvl = resUtils.GetValue(GameResourceEnum.ExperienceLevel);
			float levelRewardMultiplier = resUtils.GetLevelMultiplier(lvl).RewardMultiplierForLevel(lvl);

			// Both rewards are rounded up: modifier 5, 3 clicks and multiplier 1.2 give a cash
			// reward of 18.
			var cashReward = (int)(Math.Ceiling(gameConfig.taskCompletionCashRewardModifier * clicks * levelRewardMultiplier));
			var xpReward = (int)(Math.Ceiling(gameConfig.taskCompletionXpRewardModifier   * clicks * levelRewardMultiplier));

			var transactionList = new List<GameResourceTransaction>(questModel.config.taskPinRewardTransaction);


			// Entries with a null resource are logged but still kept in the list.
			if (transactionList.Contains(x => x.resource == null)) {
				logger.LogError("taskPinRewardTransaction in QuestConfig is not set", null);
			}

			transactionList.AddRange(QuestLogicExtensions.ToTransactions(GameResourceEnum.Cash,  gameResources, cashReward));
			transactionList.AddRange(QuestLogicExtensions.ToTransactions(GameResourceEnum.Experience, gameResources, xpReward));

			var taskCompletionReward = new TaskCompletionReward();
			taskCompletionReward.transactions = transactionList.ToArray();
			
			return taskCompletionReward;
		}

		/// <summary>
		/// Combines the config's click rewards, an energy cost of 1 and, when rewardsPerTap is
		/// non-empty, one randomly chosen reward with amount 1.
		/// </summary>
		public GameResourceTransaction[] TransactionsPerTap {
			get {
				var transactionList = new List<GameResourceTransaction>(questModel.config.taskPinClickRewardTransaction);

				transactionList.Add(QuestLogicExtensions.ToTransaction(GameResourceEnum.Energy,  gameResources, -1));

				var rewardsPerTap = gameConfig.rewardsPerTap;

				if (rewardsPerTap != null && rewardsPerTap.Length > 0) {
					var index = rnd.NextInt(0, rewardsPerTap.Length - 1);
					var reward = rewardsPerTap[index];
					var value = 1;
					transactionList.Add(QuestLogicExtensions.ToTransaction(reward, Math.Max(1, value)));
				}


				return transactionList.ToArray();
			}
		}

		/// <summary>
		/// Every grant in this command goes through here as an in-game batch.
		/// </summary>
		private void ApplyTransactions(GameResourceTransaction[] transactions) {
			resUtils.ApplyTransactions(new TransactionBatch {
				transaction = transactions,
				type = TransactionBatchType.InGame
			});
		}

		/// <summary>
		/// Builds a readable debug line with the task index, quest progress, active task count and
		/// each task's progress, rather than structured JSON.
		/// </summary>
		public string ToJson() {
			var sb = new StringBuilder();
			questModel.vo.tasksProgress.ForEach(x=>sb.Append("(" + x.currentProgress + " / " + x.maxProgress + "), "));
			return GetType().Name + " taskIndex: " + questModel.vo.taskIndex + " progress " 
				+ questModel.Progress + " Active tasks " + questModel.vo.activeTasks
				+ " AllTasksComplete " + AllTasksComplete + " Tasks " + sb.ToString();
		}
	}
}
