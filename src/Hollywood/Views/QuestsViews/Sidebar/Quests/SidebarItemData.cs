/*
 * Plain holder pairing a character sprite with a nullable seconds count that can be left unset.
 */
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.UserResourceEngine.Models;
using UnityEngine;

namespace Hollywood.Views.QuestsViews.Sidebar.Quests
{
	public class SidebarItemData
	{
		public Sprite CharacterSprite;
		public int? secondsLeft;
	}
}
