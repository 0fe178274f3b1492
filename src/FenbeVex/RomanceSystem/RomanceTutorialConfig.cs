/*
 * Tutorial config asset for meeting a dating character. It holds sidebar texts, a quest condition,
 * the meet location and house, the dating and phone characters, phone conversations for new and
 * existing users, a conversation at the meet location, and the date config. Its INavigatable
 * location is the meet location.
 */
using Assets.FenbeVex.Game.NavigationSystem;
using FenbeVex.Configs;
using FenbeVex.Core.Utilities.Bridge;
using FenbeVex.DialogEngine.Scripts;
using FenbeVex.LocationSystem;
using FenbeVex.QuestEngine.Configs;
using NodeCanvas.StateMachines;

namespace FenbeVex.RomanceSystem
{
	/// <summary>
	/// Configures tutorial of selected character.
	/// </summary>
	public class RomanceTutorialConfig : LanveTor, INavigatable
	{
		public string meetSidebarTitle;
		public string meetSidebarDescription;

		public QuestConfig questCondition;

		public LocationConfig meetLocation;
		public HouseConfig inFrontOfHouse;

		public CharacterConfig datingCharacter;
		public CharacterConfig phoneCharacter;

		public Conversation newUsersPhoneConversation;
		public Conversation existingUsersPhoneConversation;
		public Conversation playerAtMeetLocationConversation;

		public RomanceDateConfig date;

		public LocationConfig Location => meetLocation;
		public HouseConfig InFrontOfHouse => inFrontOfHouse;
	}
}
