/*
 * Declares the quest utilities used across quest flows. They make story, new-feature, repeatable,
 * tappable and grind quests available, set up and update tasks, and finish quests. They also run
 * event triggers, report the current and next story position, and look up gate quests by resource.
 */
using FenbeVex.Configs;
using FenbeVex.Enums;
using FenbeVex.EventTriggerSystem;
using FenbeVex.Game.QuestSystem;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.UI;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using FenbeVex.Utilities.RandomGenerators;
using System.Collections.Generic;

namespace FenbeVex.QuestEngine.Utilities {

    public interface IQuestUtilities {

        void UpdateEventTriggers(EventTriggersCollection eventTriggers);

        void CheckAndRunEventTriggers();

        void ResetToAccepted(QuestModel quest);

        void InitTasks(QuestModel quest);

        void UpdateTasks(QuestModel quest);

        bool UpdateAvailableStoryQuest();

        bool UpdateAvailableStoryQuest(QuestModel questModel);
        /// <summary>
        /// Returns its result through the out parameter rather than a return value.
        /// </summary>
        void GetNotCollectedQuest(IStoryQuestsModel storyQuestsModel, out QuestConfig questConfig);

        bool UpdateNewFeatureQuest();

        bool UpdateAvailableRepeatableQuests();
        /// <summary>
        /// debugMode defaults to false; the target is any IAbstractQuestsModel, so an
        /// IStoryQuestsModel can be passed as well.
        /// </summary>
        bool MakeQuestAvailable(QuestConfig config, IAbstractQuestsModel questModel, bool debugMode = false);
        
        string CurrentStoryQuestName { get; }

        IList<QuestModel> GetAllOpenQuests();

        /// <summary>
        /// params lets callers pass zero or more quest types to leave out; with none given, ignore
        /// is an empty array.
        /// </summary>
        IList<QuestModel> GetAllActiveQuests(params QuestTypeEnum[] ignore);

        QuestModel GetTutorialQuest();

        QuestConfig SelectOptimumGrindQuest();

        bool CanStartNewGrindQuest();
        bool IsNextGrindQuestFree(CharacterConfig c);

        /// <summary>
        /// The resource, time and tracking helpers are passed in on each call.
        /// </summary>
        void FinishQuest(QuestModel quest, IList<UserResourceEngine.Configs.GameResource> gameResources, IResourceUtils resUtils, ITimeProvider timeProvider, ITrackingUtilities trackUtils);

        bool tappableQuestsCooldownActive { get; }
        /// <summary>
        /// Takes the random generator as an argument, so the caller chooses the source of
        /// randomness.
        /// </summary>
        bool UpdateAvailableTappableQuests (IRandomGenerator rnd);

        /// <summary>
        /// Current and next season, episode and story quest are read-only here.
        /// </summary>
        EpisodeConfig CurrentEpisode { get; }
        SeasonConfig CurrentSeason { get; }
        QuestConfig CurrentStoryQuest { get; }
        QuestModel CurrentStoryQuestModel { get; }
        SeasonConfig NextSeason { get; }
        EpisodeConfig NextEpisode { get; }

        bool IsQuestLastInCurrentEpisode(QuestConfig questConfig);
        bool LastQuestOfFtueSeason (QuestModel quest);

        void InitStoryQuestsDefaultValues();

        QuestModel GetGateWithGoalTypeResources(GameResourceType type);

        QuestModel GetQuestWithLockedLocation(GameResourceEnum id);

        /// <summary>
        /// GetGatedQuest is overloaded by resource type and by resource id.
        /// </summary>
        QuestModel GetGatedQuest(GameResourceType type);

        QuestModel GetGatedQuest(GameResourceEnum id);

        bool IsGateQuestForResource(QuestModel quest, GameResourceType type);
        bool HasGrindQuestForCharacter(CharacterConfig affiliatedCharacter);
    }

}
