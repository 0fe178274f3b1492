/*
 * Condition that is true when any active quest has a scene object whose location equals the
 * current scene config from the global view model.
 */
using FenbeVex.IoC;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Utilities;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.QuestEngine;
using FenbeVex.Game.QuestSystem.Utilities;

namespace FenbeVex.StateMachines
{
	public class HasActiveQuestAtLocationCondition : GameCondition
	{
		[Inject]
		private GlobalViewModel viewModel;
		[Inject]
		private IQuestUtilities questUtils;

		protected override bool OnCheck ()
		{
			var location = viewModel.CurrentSceneConfig;
			var list = questUtils.GetAllActiveQuests ();
			// The loop returns on the first quest with a match; with no active quests the result
			// is false.
			foreach (var item in list)
			{
				var itemList = item.config.GetQuestSceneObjects();
				var thing = itemList.Find (x => x.location == location);
				if (thing != null) {
					return true;
				}
			}
			return false;
		}
	}
}
