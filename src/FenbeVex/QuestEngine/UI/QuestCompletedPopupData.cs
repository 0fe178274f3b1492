/*
 * Data for a quest-completed popup: characters, reward transactions, title, message, progress with
 * a flag to show it, completion, grind and coop flags, a player bonus string and the quest config.
 */
using System.Collections.Generic;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.UserResourceEngine.Models;

namespace FenbeVex.QuestEngine.UI
{
	public class QuestCompletedPopupData
	{
		public IList<CharacterData> characters;
		public GameResourceTransaction [] rewards;
		public bool showProgress;
		public string title;
		public string message;
		public float progress;
		public bool questCompleted;
		public bool grindQuest;
		public bool coopQuest;
		public string playerBonus;
		public QuestConfig questConfig;
	}
}
