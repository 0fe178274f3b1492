/*
 * Finishes one quest. If a clue was found, the required energy is first recorded as spent. The
 * rest of the work goes to the quest utilities, optionally with a resource list, and the quest
 * event is then dispatched. `ExecutionErrors` adds checks to the base errors: an unbought
 * furniture goal, too few resources for a resource goal, and a quest already `Finished` or
 * `Collected`.
 */
using System.Collections.Generic;
using System.Linq;
using FenbeVex.Configs;
using FenbeVex.CheckpointSystem;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.RelationshipSystem;

namespace FenbeVex.Controllers.Commands.Quests
{
	using FenbeVex.Utilities;
	/// <summary>
	/// Finishes the given quest through the quest utilities and dispatches its event.
	/// </summary>
	public class FinishQuestCommand : BaseQuestCommand
	{
		[Inject]
		private IResourceUtils resUtils;

		[Inject]
		private ICheckpointModel checkpoints;

		[Inject]
		private IQuestUtilities questUtils;

		[Inject]
		private ITrackingUtilities trackUtils;

		[Inject]
		private IGameResourceModel gameResourceModel;

		[Inject]
		private GameConfig gameConfig;

		[Inject]
		private ITimeProvider timeProvider;

		protected QuestModel quest;

		/// <summary>
		/// Stays null when the caller passes no resources, and is handed on unchanged to
		/// `FinishQuest`.
		/// </summary>
		private IList<GameResource> gameResources;
		
		private bool clueFound;

		public FinishQuestCommand(QuestModel quest, IList<GameResource> resources = null, bool clueFound = false)
		{
			this.quest = quest;
			this.clueFound = clueFound;
			gameResources = resources;
		}

		public override CommandResult Execute()
		{
			// A found clue counts as having spent all the energy the quest needs.
			if (clueFound)
			{
				quest.vo.spentEnergy = quest.config.energyRequired;
			}

			questUtils.FinishQuest(quest, gameResources, resUtils, timeProvider, trackUtils);
			DispatchEvent(quest);

			return new CommandResult(true);
		}

		public override CommandError[] ExecutionErrors
		{
			get
			{
				List<CommandError> errors = base.ExecutionErrors.ToList();
       
				if (quest.config.goalType == QuestGoalType.FurnitureItemPurchase && !quest.IsQuestComplete(checkpoints, resUtils, gameConfig))
				{
					errors.Add(new QuestError(quest.config, quest.State, "Quest furniture item was not purchased "));
				}

				// At most one resource error is added, however many goal transactions fall short,
				// because of the `break`.
				if (quest.config.goalType == QuestGoalType.AcquireResources)
				{
					foreach (GameResourceTransaction goal in quest.config.goalTransaction)
					{
						if (resUtils.GetValue(goal.resource) < goal.Value)
						{
							errors.Add(new QuestError(quest.config, quest.State, "User doesn't have enough resources"));
							break;
						}
					}
				}
				
				// Both `Finished` and `Collected` reject the command, so a quest can be finished
				// only once.
				if (quest.State == QuestStateEnum.Finished || quest.State == QuestStateEnum.Collected)
				{
					errors.Add(new QuestError(quest.config, quest.State, "Quest can not be finished because it is already in " + quest.State + " state"));
				}

				return errors.ToArray();
			}
		}

		public override bool ForceFlush => true;
	}
}
