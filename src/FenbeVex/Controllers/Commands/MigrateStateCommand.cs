/*
 * Repairs a loaded player state so it agrees with the current configuration, as a fixed sequence
 * of steps run by Execute. The steps add states for newly configured locations, strip progress
 * data from collected quests, close out obsolete quests, make a story quest available when the
 * current one is missing or disabled, and unlock locations whose requirements are already met or
 * that are force-unlocked. Further steps raise the grind-quest cap to match executed event
 * triggers and correct specific quests and quest locations by id. All steps share the quest,
 * location and resource models, so later steps see the changes of earlier ones.
 */
using Hollywood.Configs;
using Hollywood.Models;
using FenbeVex.CheckpointSystem;
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.EventTriggerSystem;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.PlayerImageSystem;
using FenbeVex.Game.QuestSystem.Utilities;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.LocationSystem;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.ResourcesEngine;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using System.Collections.Generic;
using FenbeVex.Enums;
using FenbeVex.Game.PlayerImageSystem.Models;

namespace FenbeVex.Controllers.Commands
{
    public class MigrateStateCommand : Command
    {
        [Inject]
        private IQuestsModel questsModel;
        [Inject]
        private ICheckpointModel checkpoints;
        [Inject]
        private ICommandExecutor commandExecutor;
        [Inject]
        private IGameResourceModel gameResourceModel;
        [Inject]
        private ITimeProvider timeProvider;
        [Inject]
        private IResourceUtils resUtils;
        [Inject]
        private GlobalViewModel globalViewModel;
        [Inject]
        private LocationModel locationModel;
        [Inject]
        private IQuestCollectionConfig questCollectionConfig;
        [Inject]
        private IQuestUtilities questUtilities;
        [Inject]
        private LocationSystemUtils locationSystemUtils;
        [Inject]
        private LocationConfigCollection locations;
        [Inject]
        private IResourceManager resManager;
        [Inject]
        private Config config;
        [Inject]
        private GlobalModel globalModel;
        [Inject]
        private EventTriggersCollection eventTriggers;

        public override CommandResult Execute()
        {
            // Order matters: collected-quest cleanup runs before obsolete quests are set to
            // Collected, so those keep their progress arrays in this run; the two steps on quests
            // 171 and 63 run in this order because the second reads the state the first leaves;
            // and the click-UI location step runs last, so for the current tutorial quest its
            // location overrides any set by FixWrongQuestLocation.
            HideNewLocationsForOldPlayer();
            CleanupTheCollectedQuests();
            CleanupTheCollectedMissingConfigQuests();
            CompleteObsoleteStoryQuests();
            FixWrongQuestLocation();
            CompleteMigratedStoryQuests();
            FixItemsLockedByResource();
            UnlockForceUnlockLocations();
            CollectQuestId429();
            FixMaxGrindQuestAmount();
            FixIssue_111718();
            FixIssue_114065();
            FixQuestGoalTypeIsClickUILocation();

            return new CommandResult(isSuccessful: true, isFlushAllow: true);
        }

        /// <summary>
        /// Gives each location flagged forceHideForOldPlayer a state only if the player has none
        /// saved for it yet, so existing entries are never overwritten. Lock, opening and
        /// visibility follow the same rules as on a first start, with a reason string passed along.
        /// </summary>
        private void HideNewLocationsForOldPlayer()
        {
            var newLocations = config.Locations.locations.FindAll(x => x.forceHideForOldPlayer);
            foreach (var newLocation in newLocations)
            {
                if (!locationModel.locationState.ContainsKey(newLocation.id))
                {
                    LocationState locationState;
                    if (newLocation.locked)
                        locationState = LocationState.Locked;
                    else
                    {
                        locationState = LocationState.Unlocked;
                        locationModel.OpenLocation(newLocation.id);
                    }
                    LocationVisibilityState visibilityState = newLocation.hide ? LocationVisibilityState.Hide : LocationVisibilityState.Show;
                    locationModel.ChangeLocationState(newLocation, locationState, visibilityState, "migrate for new location");
                }
            }
        }

        /// <summary>
        /// Acts only when the current story quest id is 429 and a model for it exists: it sets that
        /// quest's state to Collected directly on its data, then moves the current story quest to a
        /// quest of the current episode.
        /// </summary>
        private void CollectQuestId429()
        {
            var currentId = questsModel.StoryQuestModel.currentStoryQuestId;
            if (currentId == 429)
            {
                var quest429 = questsModel.StoryQuestModel.Quests.Find(x => x.config.id == currentId);
                if (quest429 != null)
                {
                    quest429.vo.state.type = QuestStateEnum.Collected;
                    var episode = questUtilities.CurrentEpisode;
                    // Walks the episode's quests from last to first and picks the first one with a
                    // model, i.e. the latest quest the player already has; the early return stops
                    // the search. Example: quests [a, b, c] with models only for a and b selects
                    // b. If none has a model, the current id stays 429.
                    for (int i = episode.quests.Length - 1; i >= 0; i--)
                    {
                        var quest = episode.quests[i];
                        var model = questsModel.StoryQuestModel.GetQuest(quest);
                        if (model != null)
                        {
                            questsModel.StoryQuestModel.SetCurrentStoryQuest(quest.id);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For every quest in state Collected, replaces task progress, bonus progress and friend
        /// ids with empty arrays and the attached character id with an empty string; other quests
        /// are left as they are.
        /// </summary>
        private void CleanupTheCollectedQuests()
        {
            questsModel.AllQuests.ForEach(x =>
            {
                if (x.State == QuestStateEnum.Collected)
                {
                    x.vo.tasksBonusProgress = new QuestVO.TaskProgress[0];
                    x.vo.tasksProgress = new QuestVO.TaskProgress[0];
                    x.vo.friendCharacterIds = new string[0];
                    x.vo.characterAttachedId = string.Empty;
                }
            });
        }

        private void CleanupTheCollectedMissingConfigQuests()
        {
            RemoveCollectedQuests(globalModel.questsModel.newFeatureQuestModel.missingConfigs);
            RemoveCollectedQuests(globalModel.questsModel.StoryQuestModel.MissingConfigs);
            RemoveCollectedQuests(globalModel.questsModel.grindQuestModel.missingConfigs);
            RemoveCollectedQuests(globalModel.questsModel.tappableQuestsModel.missingConfigs);
        }

        /// <summary>
        /// Collected entries are replaced by null rather than removed, so the list keeps its length
        /// and indices; entries that are already null are skipped by the null check.
        /// </summary>
        private void RemoveCollectedQuests(List<QuestVO> list)
        {
            for(int i = 0; i < list.Count; i++)
            {
                if (list[i] != null && list[i].state.type == QuestStateEnum.Collected)
                {
                    list[i] = null;
                }
            }
        }

        /// <summary>
        /// Only locations currently Locked are changed, to Unlocked and shown; already unlocked
        /// ones keep their visibility.
        /// </summary>
        private void UnlockForceUnlockLocations()
        {
            var forceUnlockLocations = config.Locations.locations.FindAll(x => x.forceUnlock);
            foreach (var forceUnlockLocation in forceUnlockLocations)
            {
                var stateVO = locationModel.GetLocationState(forceUnlockLocation);
                if (stateVO.state == LocationState.Locked)
                {
                    locationModel.ChangeLocationState(forceUnlockLocation, LocationState.Unlocked, LocationVisibilityState.Show, "Unlocked With Migrate Command: Force unlock");
                }
            }
        }

        /// <summary>
        /// Unlocks locked locations whose requirement the player already meets. Locked locations
        /// are gathered in a first pass and checked in a second.
        /// </summary>
        private void FixItemsLockedByResource()
        {
            var allLocations = locations.locations;
            var lockItems = new List<LocationConfig>();
            foreach (var item in allLocations)
            {
                var state = locationModel.GetLocationState(item);
                if (state.state == LocationState.Locked)
                {
                    lockItems.Add(item);
                }
            }
            foreach (var item in lockItems)
            {
                var requirementInfo = locationSystemUtils.GetRequirementInfo(item);
                // Each requirement type compares a different resource with requiredLevel: player
                // image points, the character's relationship level, or experience level. The check
                // is inclusive, so required level 5 with a value of 5 unlocks. A missing
                // requiredLevel, or a relationship requirement without a character, leaves the
                // location locked; other requirement types are not handled.
                if (requirementInfo.type == LocationSystemUtils.LocationRequirements.RequirementType.StatusPoints)
                {
                    var statusResourceValue = resUtils.GetValue(GameResourceEnum.PlayerImage, false);
                    if (requirementInfo.requiredLevel.HasValue && statusResourceValue >= requirementInfo.requiredLevel.Value)
                    {
                        locationModel.ChangeLocationState(item, LocationState.Unlocked, LocationVisibilityState.Show, "Unlocked With Migrate Command");
                    }
                }
                else if (requirementInfo.type == LocationSystemUtils.LocationRequirements.RequirementType.RelationshipLevel)

                {
                    if (requirementInfo.character != null)
                    {
                        var rLResourceLevel = resUtils.GetValue(requirementInfo.character.relationShipLevel, false);
                        if (requirementInfo.requiredLevel.HasValue && rLResourceLevel >= requirementInfo.requiredLevel.Value)
                        {
                            locationModel.ChangeLocationState(item, LocationState.Unlocked, LocationVisibilityState.Show, "Unlocked With Migrate Command");
                        }
                    }
                }
                else if (requirementInfo.type == LocationSystemUtils.LocationRequirements.RequirementType.ReputationLevel)
                {
                    var rpResourceLevel = resUtils.GetValue(GameResourceEnum.ExperienceLevel, false);
                    if (requirementInfo.requiredLevel.HasValue && rpResourceLevel >= requirementInfo.requiredLevel.Value)
                    {
                        locationModel.ChangeLocationState(item, LocationState.Unlocked, LocationVisibilityState.Show, "Unlocked With Migrate Command");
                    }
                }
            }
        }

        /// <summary>
        /// For quests in Accepted, Active or Finished whose location for that state is in the poker
        /// scene while the global view model's PokerScene flag is false, sets the current quest
        /// location id to the name of the PokerScene enum value.
        /// </summary>
        private void FixWrongQuestLocation()
        {
            IList<QuestModel> quests = questUtilities.GetAllActiveQuests();
            quests.ForEach(x =>
            {
                if (x.State == QuestStateEnum.Accepted || x.State == QuestStateEnum.Active || x.State == QuestStateEnum.Finished)
                {
                    var location = x.config.GetQuestStateLocation(x.State);
                    if (location != null)
                    {
                        if (location.SceneName == SceneName.PokerScene.ToString() && !globalViewModel.PokerScene)
                        {
                            locationModel.QuestCurrentLocationId = SceneName.PokerScene.ToString();
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Sets every quest whose config is marked Obsolete to Collected through SetState, which
        /// also receives the time provider, whatever state the quest is in.
        /// </summary>
        private void CompleteObsoleteStoryQuests()
        {
            questsModel.AllQuests.ForEach(x =>
            {
                if (x.config.Obsolete)
                {
                    x.SetState(QuestStateEnum.Collected, timeProvider);
                }
            });
        }

        private void CompleteMigratedStoryQuests()
        {
            // Candidates are story configs, in AllQuestsOrdered order, that are neither disabled
            // nor obsolete.
            var storyConfigs = questCollectionConfig.AllQuestsOrdered.FindAll(x => x.type == QuestTypeEnum.Story && !x.Disabled && !x.Obsolete);
            var currentConfig = questUtilities.CurrentStoryQuest;
            // Only when there is no current story quest or it is disabled: the first candidate
            // without a quest model is made available in the story quest model, and the loop stops
            // there. If every candidate already has a model, nothing changes.
            if (currentConfig == null || currentConfig.Disabled)
            {
                foreach (var config in storyConfigs)
                {
                    var quest = questsModel.GetQuest(config);
                    if (quest == null)
                    {
                        questUtilities.MakeQuestAvailable(config, questsModel.StoryQuestModel);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Raises the grind-quest cap to the highest grindQuestMaxAmount among executed triggers
        /// flagged shouldGrindQuestAmountChange, and never lowers it. Example: a cap of 3 with
        /// executed triggers of 5 and 4 ends at 5 in either order.
        /// </summary>
        private void FixMaxGrindQuestAmount()
        {
            foreach (var trigger in eventTriggers.eventTriggers)
            {
                if (trigger.shouldGrindQuestAmountChange &&
                    questsModel.executedEventTriggers.Contains(trigger.id) &&
                    questsModel.activeGrindQuestsMaxAmount < trigger.grindQuestMaxAmount)
                {
                    questsModel.activeGrindQuestsMaxAmount = trigger.grindQuestMaxAmount;
                }
            }
        }

        /// <summary>
        /// When quest 171 is Accepted and quest 63 has a model that is not Collected, writes the
        /// UI-click checkpoint for quest 63's uiItemTag with value 1 and runs FinishQuestCommand on
        /// quest 63 through the command executor.
        /// </summary>
        private void FixIssue_111718()
        {
            var char03call = config.QuestCollection.GetQuestById(171);
            var char03callModel = questsModel.GetQuest(char03call);
            if (char03callModel != null && char03callModel.State == QuestStateEnum.Accepted)
            {
                var buildPrivateLocker = config.QuestCollection.GetQuestById(63);
                var buildPrivateLockerModel = questsModel.GetQuest(buildPrivateLocker);
                if (buildPrivateLockerModel != null && buildPrivateLockerModel.State != QuestStateEnum.Collected)
                {
                    checkpoints.Update("QuestUIItemClicked_" + buildPrivateLockerModel.config.uiItemTag, 1);
                    var finishCmd = new FinishQuestCommand(buildPrivateLockerModel);
                    commandExecutor.Execute(finishCmd);
                }
            }
        }

        /// <summary>
        /// Runs after the previous step and sees its result: if quest 171 has a model and quest 63
        /// is still not Collected, quest 171's state is reset to None directly on its data,
        /// whatever its current state.
        /// </summary>
        private void FixIssue_114065()
        {
            var char03call = config.QuestCollection.GetQuestById(171);
            var char03callModel = questsModel.GetQuest(char03call);
            if (char03callModel != null)
            {
                var buildPrivateLocker = config.QuestCollection.GetQuestById(63);
                var buildPrivateLockerModel = questsModel.GetQuest(buildPrivateLocker);
                if (buildPrivateLockerModel != null && buildPrivateLockerModel.State != QuestStateEnum.Collected)
                {
                    char03callModel.vo.state.type = QuestStateEnum.None;
                }
            }
        }

        private void FixQuestGoalTypeIsClickUILocation()
        {
            var storyQuestId = globalModel.questsModel.StoryQuestModel.currentStoryQuestId;
            var storyQuest = questCollectionConfig.GetQuestById(storyQuestId);
            // Acts only on the current story quest when it is a tutorial quest with a ClickUI
            // goal, its model is Accepted, and its Accepted-state location differs from the
            // current quest location id; that location id is then written.
            if (storyQuest && storyQuest.isTutorial && storyQuest.goalType == QuestGoalType.ClickUI)
            {
                var storyQuestModel = questsModel.StoryQuestModel.GetQuest(storyQuest);
                if (storyQuestModel != null && storyQuestModel.State == QuestStateEnum.Accepted)
                {
                    var currentLocationId = locationModel.QuestCurrentLocationId;
                    var location = storyQuest.GetQuestStateLocation(QuestStateEnum.Accepted);
                    if (location && location.id != currentLocationId)
                    {
                        locationModel.QuestCurrentLocationId = location.id;
                    }
                }
            }
        }
    }
}
