/*
 * Marks a quest's desperate-task count as the number of pins still missing to reach full progress.
 * The count is PinsRequired minus completedTasks, clamped at zero. For example, PinsRequired 5
 * with completedTasks 3 gives 2, and completedTasks 7 gives 0. Execution is allowed only when
 * quest.Progress is exactly 1, in addition to the base checks.
 */
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.Utilities;
using System.Collections.Generic;
using UnityEngine;

namespace FenbeVex.Controllers.Commands.Quests
{
	public class CompleteQuestProgressCommand:BaseQuestCommand
	{
		protected QuestModel quest;


		public CompleteQuestProgressCommand(QuestModel quest)
		{
			this.quest = quest;
		}
		#region implemented abstract members of BaseQuestCommand
		public override CommandResult Execute()
		{
			int numPinsNeeded = GetNumberOfPinsToGetFullProgresss();

			quest.vo.completedDesperateTasks = numPinsNeeded;

			return new CommandResult(isSuccessful: true, isFlushAllow: true);
		}

		public override CommandError[] ExecutionErrors
		{
			get
			{ 
				List<CommandError> errors =  base.ExecutionErrors.ToList();
				float progress = quest.Progress;
				
				if(progress != 1)
					errors.Add(new QuestError(quest.config, quest.State, string.Format("Quest Progress is not 1: quest: {0}", quest.config)));
				return errors.ToArray();
			}
		}
		private int GetNumberOfPinsToGetFullProgresss()
		{
			int pinsNeeded = quest.config.PinsRequired - quest.vo.completedTasks;

			if (pinsNeeded < 0)
			{
				pinsNeeded = 0;
			}

			return pinsNeeded;
		}
		/// <summary>
		/// The command always forces a flush, so the changed completedDesperateTasks is persisted
		/// at once.
		/// </summary>
		public override bool ForceFlush{
			get{ 
				return true;
			}
		}
		#endregion
	}
}
