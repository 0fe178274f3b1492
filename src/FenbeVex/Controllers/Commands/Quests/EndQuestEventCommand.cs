/*
 * Ends a quest's timed event early. It finishes the quest with an empty pending-resource list,
 * then moves the state timestamp back by the event duration so the event reads as already elapsed.
 * For example, with Timestamp 1000 and eventDuration 300, timeStamp becomes 700. It then tracks
 * the end using the quest's tap count and dispatches the quest event. ExecutionErrors gathers
 * every failed precondition instead of stopping at the first: the quest must be Active, complete,
 * and configured with a quest event.
 */
using FenbeVex.CheckpointSystem;
using FenbeVex.IoC.Commands;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using UnityEngine;
using FenbeVex.Configs;
using FenbeVex.IoC;
using System.Collections.Generic;
using FenbeVex.Game.QuestSystem.Utilities;

namespace FenbeVex.Controllers.Commands.Quests
{
	public class EndQuestEventCommand : BaseQuestCommand
	{
		protected QuestModel quest;

		[Inject] private IQuestUtilities questUtils;
		[Inject] private ICheckpointModel checkpoints;
		[Inject] private GameConfig gameConfig;
		[Inject] private IResourceUtils resUtils;
		[Inject] private ITrackingUtilities trackUtils;
		[Inject] private ITimeProvider time;

		public EndQuestEventCommand(QuestModel quest)
		{
			this.quest = quest;
		}

		#region implemented abstract members of BaseQuestCommand
		public override CommandResult Execute()
		{
			questUtils.FinishQuest(quest, new List<UserResourceEngine.Configs.GameResource>(), resUtils, time, trackUtils);
			// This runs after FinishQuest, so it overrides any timestamp that FinishQuest set.
			quest.vo.state.timeStamp = time.Timestamp - quest.config.eventDuration;
			trackUtils.QuestEnd(this.quest.config.name, questUtils.CurrentStoryQuestName, quest.vo.taps);
			DispatchEvent(quest);

			return new CommandResult(isSuccessful: true, isFlushAllow: true);
		}
		public override CommandError[] ExecutionErrors
		{
			get
			{
				var errors = base.ExecutionErrors.ToList();
				
				if (this.quest.State != QuestStateEnum.Active)
					errors.Add(new QuestError(quest.config, 
                                        quest.State,
                                        "Quest is in wrong state. End quest event can not be executed."));
				if (!quest.IsQuestComplete(checkpoints, resUtils, gameConfig))
					errors.Add(new QuestError(quest.config, 
                                       quest.State,
                                       "Quest is not yet complete. Event can not be finished"));
				if(!quest.config.hasQuestEvent())
					errors.Add(new QuestError(quest.config, 
						quest.State,
						"Quest does not have quest event"));
				
				return errors.ToArray();
			}
		}
		#endregion
	}

}
