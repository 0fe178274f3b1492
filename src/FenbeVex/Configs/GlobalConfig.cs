/*
 * Gathers every config the game reads into one object: the GameConfig asset, default state, audio,
 * characters, quests, seasons, purchases, clothes, reminders and more. Init fills these fields
 * through a ResourceManager. Most folders sit at fixed paths under Data, while seasons, story,
 * new-feature and tappable quests, event triggers and locations are read under the dataPath
 * argument. Because Init carries Conditional("UNITY_EDITOR"), calls to it and the evaluation of
 * their arguments are compiled only where that symbol is defined; elsewhere the fields keep
 * whatever values they already hold.
 */
using Hollywood.Configs;
using FenbeVex.Audio;
using FenbeVex.Core.Utilities;
using FenbeVex.Core.Utilities.Bridge;
using FenbeVex.EventTriggerSystem;
using FenbeVex.Game.Clothes;
using FenbeVex.Game.PlayerImageSystem;
using FenbeVex.Game.RewardsSystem.Configs;
using FenbeVex.LocationSystem;
using FenbeVex.RelationshipSystem;
using FenbeVex.ReminderSystem;
using FenbeVex.ResourcesEngine;
using FenbeVex.RomanceSystem.Configs;
using FenbeVex.StartupPopupsSystem;
using FenbeVex.Store;
using FenbeVex.UserResourceEngine.Configs;
using System.Diagnostics;
using UnityEngine;
using QuestConfig = FenbeVex.QuestEngine.Configs.QuestConfig;
using SeasonConfig = FenbeVex.QuestEngine.Configs.SeasonConfig;
using FenbeVex.Localization;

namespace FenbeVex.Configs
{
    public class GlobalConfig : LanveTor
    {
        public GameConfig Game;
		public GameConfigDefaultState DefaultState;
		public AudioConfig Audio;
		public CharacterConfig[] Characters;
        public SeasonConfig[] Seasons;
        public PurchaseItem[] PurchasesItems;
        public PurchaseItem[] PlayerImagePurchasableItems;
        public HomeItemConfig[] PlayerImageItems;
        public GameResourceConfig[] GameResources;

        public CheckpointRewardConfig[] TutorialRewards;
        
        public EventTriggerConfig[] EventTriggers;

        public LocationConfig[] Locations;

        public RomanticAppointmentConfig[] AppointmentConfigs;

        public QuestConfig[] GrindQuests;
        public QuestConfig[] StoryQuests;
        public QuestConfig[] NewFeatureQuests;
        public QuestConfig[] RepeatableQuests;
        public QuestConfig[] TappableQuests;
                                       
        public ReminderConfig[] Reminders;
        public StartupPopupConfig[] StartupPopups;

        public ClothesConfig[] Clothes;
        public ColorConfig[] Colors;
        public ClothesCategoryConfig[] ClothesCategories;

        public Core.SocialSystem.InviteFriendsRewardConfig[] InviteFriendsRewardConfigs;

        public RomanceGesturesConfig RomanceGesturesConfig;

        [Conditional("UNITY_EDITOR")]
        public void Init(string dataPath)
        {
            var resourceManager = new ResourceManager();
            // Game has to be loaded before the social rewards step at the end of Init, because
            // that step writes into it.
            Game = resourceManager.LoadAsset<GameConfig>("Data/GameConfig");
            DefaultState = resourceManager.LoadAsset<GameConfigDefaultState>("Data/GameConfigDefaultState");
            Audio = resourceManager.LoadAsset<AudioConfig>("Data/AudioConfig");
            Characters = resourceManager.LoadAll<CharacterConfig>("Data/Characters", false);
            GameResources = resourceManager.LoadAll<GameResourceConfig>("Data/GameResources", true);         
            
            // Grind and repeatable quests come from fixed Data folders, unlike the other quest
            // lists, which follow dataPath.
            GrindQuests = resourceManager.LoadAll<QuestConfig>("Data/Quests/GrindQuests", false);
            RepeatableQuests = resourceManager.LoadAll<QuestConfig>("Data/Quests/RepeatableQuests", false);
            Seasons = resourceManager.LoadAll<SeasonConfig>(dataPath + "/Seasons", false);
            StoryQuests = resourceManager.LoadAll<QuestConfig>(dataPath + "/Quests/StoryQuests", false);
            NewFeatureQuests = resourceManager.LoadAll<QuestConfig>(dataPath + "/Quests/NewFeatureQuests", false);
            TappableQuests = resourceManager.LoadAll<QuestConfig>(dataPath + "/Quests/TappableQuests", false);

            EventTriggers = resourceManager.LoadAll<EventTriggerConfig>(dataPath + "/EventTriggers", false);
            Locations = resourceManager.LoadAll<LocationConfig>(dataPath + "/Locations", false);
            PurchasesItems = resourceManager.LoadAll<PurchaseItem>("Data/InAppPurchases/Items", false);
            PlayerImagePurchasableItems = resourceManager.LoadAll<PurchaseItem>("Data/InAppPurchases/PlayerImageItems", true);
            PlayerImageItems = resourceManager.LoadAll<HomeItemConfig>("Data/PlayerImageItems", true);
            AppointmentConfigs = resourceManager.LoadAll<RomanticAppointmentConfig>("Data/RomanticAppointments", false);

            Reminders = resourceManager.LoadAll<ReminderConfig>("Data/Reminders", false);
            StartupPopups = resourceManager.LoadAll<StartupPopupConfig>("Data/StartupPopups", false);
            Clothes = resourceManager.LoadAll<ClothesConfig>("Data/Clothes", true);
            Colors = resourceManager.LoadAll<ColorConfig>("Data/Colors", true);
            ClothesCategories = resourceManager.LoadAll<ClothesCategoryConfig>("Data/ClothesCategories", true);
            // The chained assignment stores one loaded array in both this field and
            // Game.inviteFriendsRewardConfigs, so both refer to the same array.
            InviteFriendsRewardConfigs = Game.inviteFriendsRewardConfigs = resourceManager.LoadAll<Core.SocialSystem.InviteFriendsRewardConfig>("Data/SocialRewards", false);        

            RomanceGesturesConfig = resourceManager.LoadAsset<RomanceGesturesConfig>("Data/RomanceConfigs/RomanceGesturesConfig");
        }
    }
}
