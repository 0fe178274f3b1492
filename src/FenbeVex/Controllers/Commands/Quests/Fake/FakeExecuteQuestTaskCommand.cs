using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.UserResourceEngine.Configs;
using UnityEngine;

namespace FenbeVex.Controllers.Commands.Quests.Fake {
	/// <summary>
	/// Runs the normal tap logic with DispatchEvent left empty, so a tap that finishes the quest
	/// sends no event. FakeCollectQuestCommand relies on this for bulk tapping.
	/// </summary>
	public class FakeExecuteQuestTaskCommand : ExecuteQuestTaskCommand {
		
		public FakeExecuteQuestTaskCommand(QuestModel quest, int taskId, Vector3 spawnPosition, 
				TaskPinType taskPinType, 
				GameResourceConfig discoveryItem) : base(quest, taskId, spawnPosition, taskPinType, discoveryItem) {}

		protected override void DispatchEvent(QuestModel quest) {
			//prevent events
		}
	}
}
