/*
 * Reuses the task execution flow of ExecuteQuestTaskCommand for bonus tasks. It reads progress
 * from tasksBonusProgress and uses the bonus cash modifier, the bonus XP modifier and the bonus
 * per-tap rewards from gameConfig. The bonus progress array is built lazily, with one entry per
 * completed desperate task and each capped at 5 progress. For example, completedDesperateTasks 2
 * gives entries 0 and 1. Each completed bonus task raises both the bonus count and the overall
 * count, up to PinsRequired.
 */
using FenbeVex.IoC.Commands;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.Utilities;
using System;
using UnityEngine;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.IoC;
using FenbeVex.Utilities.RandomGenerators;
using FenbeVex.RewadsSystem;
using FenbeVex.Configs;
using FenbeVex.UserResourceEngine.Configs;

namespace FenbeVex.Controllers.Commands.Quests
{
	public class ExecuteQuestTaskBonusCommand : ExecuteQuestTaskCommand
	{
		public ExecuteQuestTaskBonusCommand(QuestModel quest, int taskId, Vector3 spawnPosition, TaskPinType taskPinType, GameResourceConfig discoveryItem) : 
			base(quest, taskId, spawnPosition, taskPinType, discoveryItem)
		{
		}

		protected override QuestVO.TaskProgress GetTakProgress()
		{
			// taskId indexes the array directly, so it must be below the array length set in
			// InitTaskProgresss.
			return questModel.vo.tasksBonusProgress[taskId];
		}

		protected override int GetTaskCompletionCashRewardModifier()
		{
			return gameConfig.taskBonusCompletionCashRewardModifier;
		}

		protected override int GetTaskCompletionXpRewardModifier()
		{
			return gameConfig.taskBonusCompletionXpRewardModifier;

		}

		protected override FenbeVex.UserResourceEngine.Configs.GameResourceConfig[] GetRewardsPerTap()
		{
			return gameConfig.rewardsPerBonusTap;
		}

		protected override void InitTaskProgresss()
		{
			// The array is rebuilt only while it is empty, so a later change to
			// completedDesperateTasks does not resize it.
			if (questModel.vo.tasksBonusProgress.Length == 0)
			{
				questModel.vo.tasksBonusProgress = new QuestVO.TaskProgress[questModel.vo.completedDesperateTasks];

				for (int i = 0; i < questModel.vo.completedDesperateTasks; i++)
				{
					questModel.vo.tasksBonusProgress[i] = new QuestVO.TaskProgress(i);
					questModel.vo.tasksBonusProgress[i].maxProgress = 5;
				}
			}
		}

		protected override void HandleTaskComplete(float questProgress)
		{
			// Once completedBonusTasks reaches PinsRequired, any further completion throws instead
			// of counting.
			if (questModel.vo.completedBonusTasks < questModel.config.PinsRequired)
			{
				questModel.vo.completedBonusTasks++;
				questModel.vo.completedTasks++;
			}
			else
			{
				throw new Exception(
					"Error in Task " + taskId + " of quest " + questModel.config.name +
				   ". Completed bonus task are more than or equal to the number of desperate tasks.");
			}
		}
	}
}
