/*
 * Shared constants. They cover render ordering, sorting layer names, string keys and prefixes for
 * unlocks, clues, quests, checkpoints and milestones, the player's character id and photo names,
 * the sidebar icon size, and the player name token.
 */
namespace FenbeVex.Utilities
{
	public static class MZConstants
	{
		/// <summary>
		/// 3000 is Unity's Transparent render queue.
		/// </summary>
		public const int TRANSPARENT_QUEUE = 3000;
		public const float Z_ABOVE_CHARACTER = -1700f;
		public const string CHARACTER_SORTING_LAYER = "Characters";
		public const string TASK_PINS_SORTING_LAYER = "TaskPins";

		/// <summary>
		/// Names ending in an underscore are prefixes, not complete keys.
		/// </summary>
		public const string QUEST_UI_ITEM_CLICKED = "QuestUIItemClicked_";
		public const string UnlockRelationship = "UnlockRelationship";
		public const string UNLOCK_ROMANCE = "UnlockRomance";
		public const string CLUE_REVEALED_PREFIX = "ClueRevealed_";
		public const string QUEST_UNLOCKED_PREFIX = "QuestUnlocked_";
		public const string PLAYER_CHARACTER_ID = "CharacterData_PlayerF";

		public const string FIRST_PURCHASE_CHECKPOINT = "FirstPurchase";
		public const string FIRST_FB_LOGIN = "FirstFaceBookLogin";

		public const float RELATIONSHIP_START_VALUE = 0.13f;

		public const string PlayerPhotoBoothName = "PlayerF_Face";
		public const string PlayerPhotoSidebar = "sidebar_player_photo";
		public const int SidebarIconWidth = 256;
		public const int SidebarIconHeight = 256;

		/// <summary>
		/// Brace-wrapped token that stands for the player's name in text.
		/// </summary>
		public const string PLAYER_NAME = "{PLAYERNAME}";

		public const string KEY_PHRASE = "YOUR_KEY_PHRASE";
		public const string SALT = "YOUR_SALT";

		public const string WEDDING_MILESTONE = "Wedding_";

		public const string CAREER_TRAINING_SEEN = "CareerNewTrainingsAvailableSeen_";
	}
}
