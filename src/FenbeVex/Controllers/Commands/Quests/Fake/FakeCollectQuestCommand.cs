/*
 * Collects a quest without requiring the player to do the work. Pin-goal quests are first tapped
 * up to the given completion level through FakeExecuteQuestTaskCommand. ClickUI quests have their
 * UI checkpoint marked. Then every clue and discovery item the player does not yet own is granted
 * in one batch. Finally the state is set to Collected before the base collect logic runs.
 */
using System.Collections.Generic;
using FenbeVex.Controller;
using FenbeVex.DialogEngine.Scripts;
using FenbeVex.Enums;
using FenbeVex.Game.QuestSystem.Utilities;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.Utilities;
using UnityEngine;
using Object = UnityEngine.Object;

namespace FenbeVex.Controllers.Commands.Quests.Fake {
	public class FakeCollectQuestCommand : CollectQuestCommand {
		[Inject] private ICommandExecutor commandExecutor;
		private float completionLevel;
		
		public FakeCollectQuestCommand(QuestModel quest, bool debugSkipQuestUpdating, float completionLevel) : base(quest, null, true, debugSkipQuestUpdating, true) {
			this.completionLevel = completionLevel;
		}

		/// <summary>
		/// Passes over the tasks in order, tapping each unfinished one until it completes or the
		/// target is reached, and repeats passes until quest progress reaches completionLevel. A
		/// quest with no tasks is left as it is.
		/// </summary>
		private void CompleteQuest(QuestModel quest) {
			if (quest.vo.tasksProgress.Length == 0) {
				return;
			}
			while (quest.Progress < completionLevel) {
				int i = 0;
				foreach (var taskProgress in quest.vo.tasksProgress) {
					while (!(taskProgress.IsComplete) && quest.Progress < completionLevel) {
						// The loop counter i is used as the task id, so it must match each entry's
						// position in tasksProgress.
						commandExecutor.Execute(new FakeExecuteQuestTaskCommand(quest, i, Vector3.zero, TaskPinType.Standard, null));
					}
					i++;
				}
			}
		}

		public override CommandResult Execute() {
			if (quest.config.goalType == QuestGoalType.Pins) {
				// Energy is raised to at least energyRequired, since every tap spends one energy
				// on the way to the energy goal.
				var energy = System.Math.Max(resUtils.GetValue(GameResourceEnum.Energy), quest.config.energyRequired);
				resUtils.SetEnergyValue(energy);
				if (quest.config.energyRequired > 0) {
					CompleteQuest(quest);
				}
			}
			else if (quest.config.goalType == QuestGoalType.ClickUI) {
				// A single checkpoint hit counts as the UI item being clicked.
				checkpoints.Update("QuestUIItemClicked_" + quest.config.uiItemTag, 1);
			}

			
			var transactions = new List<BaseGameTransaction>();
			
			Conversation _endEventConversation = quest.GetEndEventConversation(checkpoints, resUtils, gameConfig);
			if(_endEventConversation != null) {
				CollectCluesInConversation(_endEventConversation, ref transactions);
			}

			Conversation _arrivalConversation = quest.GetArrivalConversation();
			if(_arrivalConversation != null) {
				CollectCluesInConversation(_arrivalConversation, ref transactions);
			}

			Conversation _callToActionConversation = quest.GetCallToActionConversation();
			if(_callToActionConversation != null) {
				CollectCluesInConversation(_callToActionConversation, ref transactions);
			}


			foreach (var eventChat in quest.config.eventChats) {
				if(eventChat != null && eventChat.conversation != null) {
					CollectCluesInConversation(eventChat.conversation, ref transactions);
				}
			}

			var sceneObjectsList = quest.config.GetQuestSceneObjects();
			foreach (var questSceneObject in sceneObjectsList) {
				foreach (var questTaskPin in questSceneObject.questTaskPins) {
					if(questTaskPin == null)
						continue;

					var discoveryItem = questTaskPin.discoveryItem;

					// Only items the player has none of are added, so owned items are not granted
					// again.
					if(discoveryItem != null && resUtils.GetValue(discoveryItem) <= 0) {
						transactions.Add(new GameResourceTransaction(discoveryItem, 1));
					}
				}
			}

			// An empty list skips the batch entirely.
			if (transactions.Count > 0) {
				resUtils.ApplyTransactions(new TransactionBatch{ transaction 	= transactions.ToArray(), 
														 type  			= TransactionBatchType.InGame});
			}
			
			// The state is set to Collected before the base Execute runs.
			quest.SetState(QuestStateEnum.Collected ,timeProvider);
			return base.Execute();
		}

		/// <summary>
		/// Adds one of each clue referenced by the conversation's dialogs that the player does not
		/// own yet; null references are skipped.
		/// </summary>
		private void CollectCluesInConversation(Conversation conversation, ref List<BaseGameTransaction> transactions) {
			foreach (var dialog in conversation.dialogs) {
				foreach (var clue in dialog.clueReferences) {
					if (clue != null && resUtils.GetValue(clue) <= 0) {
						transactions.Add(new GameResourceTransaction(clue, 1));
					}
				}
			}
			
		}

		/// <summary>
		/// Reports that this command should not be flushed.
		/// </summary>
		public override bool ShouldFlush {
			get {
				return false;
			}
		}

		public override CommandError[] ExecutionErrors {
			get {
				return new CommandError[0];
			}
		}
	}
}
