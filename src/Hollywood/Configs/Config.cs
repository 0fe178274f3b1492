/*
 * Loads one GlobalConfig asset and exposes its sections. Simple sections are pass-through
 * properties, and the rest are collection objects that Init builds. Init must run before any
 * property is read, because every property reads globalConfig or a value that Init sets. Init
 * builds the collections in a fixed order, times the work and reports it, then validates the
 * result. Validation throws on failure. Three small IConfigUtility classes supply fixed data path
 * strings.
 */
using System;
using System.Diagnostics;
using System.Linq;
using FenbeVex.Configs;
using FenbeVex.EventTriggerSystem;
using FenbeVex.Game;
using FenbeVex.Game.Clothes;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.Game.PlayerImageSystem;
using FenbeVex.IoC;
using FenbeVex.LocationSystem;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.ReminderSystem;
using FenbeVex.RelationshipSystem;
using FenbeVex.ResourcesEngine;
using FenbeVex.StartupPopupsSystem;
using FenbeVex.Utilities;
using FenbeVex.Audio;
using FenbeVex.Store;
using Newtonsoft.Json;
using UnityEngine;

namespace Hollywood.Configs
{
    public class Config : Injectable
    {
        /// <summary>
        /// Null until Init loads it. Every pass-through property dereferences it.
        /// </summary>
        private GlobalConfig globalConfig;
        public virtual GameConfig Game => globalConfig.Game;
        public SeasonConfig[] Seasons => globalConfig.Seasons;
        public virtual GameConfigDefaultState DefaultState => globalConfig.DefaultState;
        [JsonIgnore]
        public virtual AudioConfig Audio => globalConfig.Audio;
        public PurchaseItem[] PurchasesItems => globalConfig.PurchasesItems;
        public virtual PurchaseItem[] PlayerImagePurchasableItems => globalConfig.PlayerImagePurchasableItems;
        public virtual HomeItemConfig[] PlayerImageItems => globalConfig.PlayerImageItems;
        public virtual ReminderConfig[] Reminders => globalConfig.Reminders;
        public virtual StartupPopupConfig[] StartupPopups => globalConfig.StartupPopups;
        public virtual ClothesConfig[] Clothes => globalConfig.Clothes;
        public virtual ClothesCategoryConfig[] ClothesCategories => globalConfig.ClothesCategories;
        public virtual ColorConfig[] Colors => globalConfig.Colors;
        public FenbeVex.Game.RomanceSystem.Models.RomanceGestureTab.RomanceGestureCollection RomanceGestureCollection { get; private set; }

        public virtual ICharacterCollectionConfig Characters { get; private set; }
        public virtual IQuestCollectionConfig QuestCollection { get; private set; }
        public virtual EventTriggersCollection EventTriggers { get; private set; }
        public virtual LocationConfigCollection Locations { get; private set; }
        public virtual IGameResourceCollection GameResources { get; private set; }

        // this helper class is created as the QuestEngine config does not allow easily customising config as FenbeVex expects, and as the tutorial config is currently needed to determine checkpoint on boot up in FenbeVex.
        public virtual FenbeVex.Game.RewardsSystem.Configs.ICheckpointRewardConfigCollection TutorialRewardConfigCollection { get; private set; }

        public virtual RomanticAppointmentConfigCollection RomanticAppointmentConfigs { get; private set; }

        /// <summary>
        /// Set by Init. ValidateConfig uses tracking and LogTime uses timeProvider, so neither
        /// works before Init.
        /// </summary>
        private FenbeVex.Utilities.ITrackingUtilities tracking;
        private FenbeVex.Utilities.ITimeProvider timeProvider;

        /// <summary>
        /// All properties are set before validation runs. An exception from ValidateConfig
        /// therefore leaves out of Init with the collections already built.
        /// </summary>
        public void Init(IResourceManager resManager, IConfigUtility configUtility, ILogger logger, ITrackingUtilities tracking, ITimeProvider timeProvider)
        {
            this.tracking = tracking;
            this.timeProvider = timeProvider;
            var sw = new System.Diagnostics.Stopwatch();
            sw.Start();

            // This load must come first, since every later step reads globalConfig.
            globalConfig = resManager.Load<GlobalConfig>("GlobalConfig/GlobalConfig");

            Characters = new CharacterCollectionConfig(globalConfig.Characters);

            GameResources = new GameResourceCollection(globalConfig.GameResources);

            var grindQuests = globalConfig.GrindQuests;
            var storyQuests = globalConfig.StoryQuests;
            var newFeatureQuests = globalConfig.NewFeatureQuests;
            var repeatableQuests = globalConfig.RepeatableQuests;
            var tappableQuests = globalConfig.TappableQuests;
            TutorialRewardConfigCollection = new FenbeVex.Game.RewardsSystem.Configs.CheckpointRewardConfigCollection(globalConfig.TutorialRewards);

            // Reads Seasons, a pass-through to globalConfig, so this step relies on the load
            // above.
            QuestCollection = new QuestCollectionConfig(grindQuests, storyQuests, newFeatureQuests, repeatableQuests, tappableQuests, Seasons, logger);

            EventTriggers = new EventTriggersCollection(globalConfig.EventTriggers);

            //create locations after quest as they need to replace the quest configs to remove their dependence on a reference to the config from their base class
            Locations = new LocationConfigCollection();
            Locations.Init(globalConfig.Locations);

            // Reads reward and time settings through Game. It must exist before ValidateConfig,
            // which calls into it.
            RomanticAppointmentConfigs = new RomanticAppointmentConfigCollection(globalConfig.AppointmentConfigs, Game.romanticAppointmentRewards, Game.romanticAppointmentTimes);

            var romCon = new FenbeVex.Game.RomanceSystem.Models.RomanceGestureTab.RomanceGestureCollection();
            romCon.RomanceGesturesConfig = globalConfig.RomanceGesturesConfig;
            RomanceGestureCollection = romCon;

            // The stopwatch covers loading and building only. It is logged in milliseconds and
            // sent to tracking as a TimeSpan, and validation has its own stopwatch.
            logger.LogWarning("Configs", "............... Loading Configs: " + sw.ElapsedMilliseconds);
            tracking.TrackLoadingTiming(sw.Elapsed, "Loading Configs", "Startup");
            sw.Stop();
            // Runs last because it reads PlayerImageItems and RomanticAppointmentConfigs.
            ValidateConfig(logger);
        }

        void LogTime(string log)
        {
            timeProvider.LogTime(log);
        }

        /// <summary>
        /// Throws on the first failed check. Timing is tracked only when every check passes, since
        /// an exception skips the tracking call.
        /// </summary>
        void ValidateConfig(ILogger logger)
        {
            var sw = new System.Diagnostics.Stopwatch();
            sw.Start();

            // ------------------ VALIDATION CHECKS FOR CONFIG FILES ------------------

            // Check for Duplicate PlayerImageItems
            var playerImageItemsDuplicate = GetDuplicate(PlayerImageItems, x => x.id, logger);
            // Any repeated id stops startup here with an exception.
            if (playerImageItemsDuplicate != null)
            {
                throw new Exception();
            }

            // Throws an error if some Romance fields are invalid inside TalkTrigger configs / Dependencies
            RomanticAppointmentConfigs.ValidateRomanceConfig();
            tracking.TrackLoadingTiming(sw.Elapsed, "Validating Configs", "Startup");
            sw.Stop();
        }

        /// <summary>
        /// Walks the collection once and keeps the ids already seen in a HashSet. It returns the
        /// first item whose id was seen before, or null if there is none. For ids "a", "b", "a" the
        /// third item is returned. Null items are logged and skipped, so they never count.
        /// </summary>
        private static T GetDuplicate<T>(System.Collections.Generic.IEnumerable<T> collection, Func<T, string> getIdMethod, ILogger logger) where T : class
        {
            var ids = new System.Collections.Generic.HashSet<string>();
            foreach (var item in collection)
            {
                if (item == null)
                {
                    // The text names PlayerImageItems, which is the collection passed by the only
                    // caller in this class.
                    logger.LogError("Config", "found null entry in list of PlayerImageItems");
                    continue;
                }

                var currentId = getIdMethod(item);
                // Default string equality is ordinal and case-sensitive, so "A" and "a" are
                // different ids. Two null ids count as duplicates.
                if (ids.Contains(currentId))
                {
                    return item; // Duplicate found
                }
                ids.Add(currentId);
            }

            return null; // No duplicate found
        }
    }

    /// <summary>
    /// Each of these three classes returns a constant relative path from DataPath, and they differ
    /// only in the folder.
    /// </summary>
    public class ConfigUtility : IConfigUtility
    {
        public string DataPath => "Data";
    }

    public class TempDataConfigUtility : IConfigUtility
    {
        public string DataPath => "Data/_TempData";
    }

    public class QuestTreeDataConfigUtility : IConfigUtility
    {
        public string DataPath => "Editor/DataQuestTreeValidation/16.24.2";
    }
}
