/*
 * Declares the central quests model. It holds a sub-model for each quest kind (grind, story, new
 * feature, repeatable, tappable and cash), a cap on active grind quests, and lookups of quests and
 * their VOs. Its queries filter quests as active, accepted, or accepted with a wait timer, taking
 * quest utilities and a time provider as parameters. Goal checks take the resource model and
 * resource utilities, and OnQuestLockedByResourceUnlocked passes the affected quest.
 */
using Hollywood.Views.QuestsViews.CashQuest;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using System;
using System.Collections.Generic;

namespace FenbeVex.QuestEngine.Models
{
    public interface IQuestsModel
    {
        event Action<QuestModel> OnQuestLockedByResourceUnlocked;
        bool ftueCompleted { get; set; }
        GrindQuestsModel grindQuestModel { get; set; }
        IStoryQuestsModel StoryQuestModel { get; }
        NewFeatureQuestsModel newFeatureQuestModel { get; set; }
        RepeatabeQuestsModel repeatableQuestsModel { get; set; }
        TappableQuestsModel tappableQuestsModel { get; set; }
        CashQuestModel cashQuestModel { get; set; }
        int activeGrindQuestsMaxAmount { get; set; }
        QuestModel GetQuest(QuestConfig questConfig);

        QuestVO GetQuestVo(int questId);

        bool isQuestCollected(QuestConfig questConfig);

        bool isQuestAvailableOrHigher(QuestConfig questConfig);

        IEnumerable<QuestModel> AllNonStoryQuests { get; }
        IEnumerable<QuestModel> AllQuests { get; }

        /// <summary>
        /// includePending defaults to false, so callers must pass true to have it considered.
        /// </summary>
        IEnumerable<QuestModel> GetAllActiveQuests(IQuestUtilities questUtils, ITimeProvider timeProvider, bool includePending = false);
        IEnumerable<QuestModel> GetAllAcceptedQuests();
        /// <summary>
        /// sceneName is optional and defaults to null.
        /// </summary>
        IEnumerable<QuestModel> GetAllAcceptedQuestsWithWaitTimer(IQuestUtilities questUtils, ITimeProvider timeProvider, string sceneName = null);

        QuestModel FindQuestModelByDiscoveryItem(GameResourceConfig config);

        /// <summary>
        /// The callback is optional and defaults to null, and it receives a QuestModel.
        /// </summary>
        void CheckForGoalQuests(IQuestUtilities questUtils, IGameResourceModel resModel, IResourceUtils resUtils, Action<QuestModel> callback = null);

        /// <summary>
        /// This filters a list the caller supplies rather than the model's own quests, using the
        /// current scene name.
        /// </summary>
        IEnumerable<QuestModel> AllQuestsWithCallToActionsSetToPhone(IEnumerable<QuestModel> list, string curSceneName);
        List<string> executedEventTriggers { get; set; }

        void UpdateUnifiedQuestList();
    }
}
