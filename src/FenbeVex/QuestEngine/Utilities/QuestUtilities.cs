/*
 * Quest progression helpers that read and update the shared quest, user, location, checkpoint and
 * player-image models injected into one object. Story progress is resolved on every read by
 * walking season, episode and quest configs using the ids stored in the story quest model. Those
 * lookups feed the open and active quest lists and the gating queries. Quests are made available
 * only through MakeQuestAvailableCommand, run by the resolved command executor after its
 * CanExecute check, so story, new-feature, repeatable, grind and tappable flows all pass the same
 * gate. Event triggers push state changes into the other models and are skipped once their id is
 * recorded.
 */
using System;
using System.Collections.Generic;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.QuestEngine.Models;
using System.Linq;
using FenbeVex.Controller;
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.Enums;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.Utilities.RandomGenerators;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.Common.Exceptions;
using FenbeVex.UserSystem;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Configs;
using FenbeVex.Game.QuestSystem.Utilities;
using FenbeVex.LocationSystem;
using UnityEngine;
using FenbeVex.CheckpointSystem;
using FenbeVex.Game.PlayerImageSystem.Models;
using FenbeVex.EventTriggerSystem;

namespace FenbeVex.QuestEngine.Utilities
{
    using FenbeVex.Utilities;
    /// <summary>
    /// Keeps no quest state of its own beyond injected references and the swappable trigger
    /// collection. Every result is recomputed from the models at call time, so repeated reads of
    /// properties such as CurrentStoryQuestModel redo the season and episode lookups each time.
    /// </summary>
    public class QuestUtilities : Injectable, IUtility, IQuestUtilities
    {
        /// <summary>
        /// These fields have no initializers; each is populated by the injection framework through
        /// the Inject attribute before the methods below can use it.
        /// </summary>
        [Inject]
        private UserDataModel userDataModel;

        [Inject]
        private IQuestsModel questsModel;

        [Inject]
        private LocationModel locationModel;

        [Inject]
        private LocationConfigCollection locationConfig;

        [Inject]
        private ICheckpointModel checkpointModel;

        [Inject]
        private PlayerImageModel playerImageModel;

        [Inject]
        private IGameResourceModel resModel;

        [Inject]
        private IResourceUtils resUtils;

        [Inject]
        private GameConfig gameConfig;

        [Inject]
        private IQuestCollectionConfig questCollection;

        /// <summary>
        /// Trigger list scanned by CheckAndRunEventTriggers; injected at first but replaceable
        /// through UpdateEventTriggers, after which the next check uses the new list.
        /// </summary>
        [Inject]
        private EventTriggersCollection eventTriggers;

        [Inject]
        private ICharacterCollectionConfig characters;

        [Inject]
        private Localization.ILocalizationManager localization;

        /// <summary>
        /// Clock used by ResetToAccepted and the tappable cooldown logic; FinishQuest takes its own
        /// provider parameter, which hides this field inside that method.
        /// </summary>
        [Inject]
        private FenbeVex.Utilities.ITimeProvider timeProvider;

        /// <summary>
        /// Source of the shuffle in RandomizePins.
        /// </summary>
        [Inject]
        private IRandomGenerator random;

        [Inject]
        private ILogger logger;

        [Inject]
        private LocationSystemUtils locationSystemUtils;

		/// <summary>
		/// Only its Characters collection is read, passed to the sidebar lock lookup in
		/// GetQuestWithLockedLocation; lookups of a character by id go through the characters field
		/// instead.
		/// </summary>
		[Inject]
		private Hollywood.Configs.Config config;

        public bool CanStartNewGrindQuest()
        {
            // Counts grind quests still open; e.g. with activeGrindQuestsMaxAmount 3, two open
            // quests give true and three give false. Event triggers can change that limit.
            var currentActivePermanentQuestsCount = questsModel.grindQuestModel.CurrentQuests.FindAll(x => x.IsOpen).Count();
            var canStartNewQuest = currentActivePermanentQuestsCount < questsModel.activeGrindQuestsMaxAmount;

            return canStartNewQuest;
        }

        public bool IsNextGrindQuestFree(CharacterConfig c)
        {
            return true;
        }

        public void UpdateEventTriggers( EventTriggersCollection eventTriggers )
        {
            this.eventTriggers = eventTriggers;
        }

        /// <summary>
        /// Runs each trigger whose id is not yet in questsModel.executedEventTriggers and whose
        /// conditions hold: player level at least requiredPlayerLevel, plus, when set, its required
        /// quest collected and its other required quest available or further along. An unset quest
        /// requirement counts as met. Triggers are handled in collection order, so a grind limit
        /// set by a later trigger overwrites one set earlier in the same pass.
        /// </summary>
        public void CheckAndRunEventTriggers()
        {
            int playerLevel = resUtils.GetValue(8, false);
            foreach (EventTriggerConfig trigger in eventTriggers.eventTriggers)
            {
                if (questsModel.executedEventTriggers.Contains(trigger.id))
                {
                    continue;
                }

                bool isRequiredPlayerLevelReached = playerLevel >= trigger.requiredPlayerLevel;
                bool isRequiredQuestCompleted = true;
                bool isRequiredQuestAvailable = true;

                if (trigger.requiredQuestComplete != null)
                {
                    isRequiredQuestCompleted = questsModel.isQuestCollected(trigger.requiredQuestComplete);
                }

                if (trigger.requiredQuestAvailable != null)
                {
                    isRequiredQuestAvailable = questsModel.isQuestAvailableOrHigher(trigger.requiredQuestAvailable);
                }

                // All three checks must pass; a failing trigger is not recorded, so it is tested
                // again on the next call.
                if (!isRequiredPlayerLevelReached)
                {
                    continue;
                }

                if (!isRequiredQuestCompleted)
                {
                    continue;
                }

                if (!isRequiredQuestAvailable)
                {
                    continue;
                }

                // Only triggers flagged for it overwrite the grind quest cap that
                // CanStartNewGrindQuest compares against.
                if (trigger.shouldGrindQuestAmountChange)
                {
                    questsModel.activeGrindQuestsMaxAmount = trigger.grindQuestMaxAmount;
                }

                // The id is recorded before any effect is applied, so a trigger that passed its
                // checks counts as executed even if some of its location items are skipped below.
                questsModel.executedEventTriggers.Add(trigger.id);

                if (trigger.characterStateChange != null)
                {
                    foreach (var state in trigger.characterStateChange)
                    {
                        // The message key is localized before being handed over with the state and
                        // event id.
                        userDataModel.ChangeCharacterState(state.config.id, state.state.state, localization.Get(state.state.message), state.state.eventId );
                    }
                }

                if (trigger.locationStateChange != null)
                {
                    trigger.locationStateChange.ForEach(item =>
                    {
                        // Returning inside the ForEach lambda skips only this item; the remaining
                        // location changes of the same trigger still run.
                        if (item.state == null)
                        {
                            logger.LogError("CheckAndRunEventTriggers", "Error in config, item.state is null in: " + trigger.name);
                            return;
                        }

                        if (item.config == null)
                        {
                            logger.LogError("CheckAndRunEventTriggers", "Error in config, item.state is config in: " + trigger.name);
                            return;
                        }

                        locationModel.ChangeLocationState(item.config, item.state.state, item.state.visibilityState, localization.Get(item.state.message));
                    });
                }

                // A checkpoint entry with a null or empty key is ignored.
                if (trigger.checkpoint != null && !string.IsNullOrEmpty(trigger.checkpoint.key))
                {
                    checkpointModel.Update(trigger.checkpoint.key, trigger.checkpoint.value);
                }

                if (trigger.placePlayerImageItems != null)
                {                    
                    // Add comes before SelectItem, so the item is already in the model when it is
                    // selected for its location and type.
                    foreach (var item in trigger.placePlayerImageItems )
                    {
                        playerImageModel.AddItem(item);

                        // Enable placed player image item into the scene
                        playerImageModel.SelectItem( item.location, item.ItemType, item );
                    }
                }
            }
        }

        /// <summary>
        /// Puts a quest back to Accepted with its progress counters cleared and tasks rebuilt. The
        /// state timestamp is backdated by the config's waitTime; e.g. at Timestamp 5000 with
        /// waitTime 300 it becomes 4700. The reset event is dispatched last, after every field is
        /// updated, so listeners see the final values.
        /// </summary>
        public void ResetToAccepted(QuestModel quest)
        {
            quest.vo.state.type = QuestStateEnum.Accepted;
            quest.vo.state.timeStamp = timeProvider.Timestamp - quest.config.waitTime;

            quest.vo.collectedHearts = 0;
            quest.vo.completedTasks = 0;
            quest.vo.spentEnergy = 0;
            quest.vo.taps = 0;
            quest.vo.spentRelationship = false;

            InitTasks(quest);

            quest.vo.spawnedTaskPins = new List<int>();
            quest.vo.taskIndex = 0;

            quest.DispatchResetEvent();
        }

        /// <summary>
        /// Used only for Order quests: shuffles the pins, then takes them in shuffled order until
        /// their summed clickAmount reaches energyRequired. E.g. energyRequired 10 with shuffled
        /// clickAmounts 4, 3, 5, 2: energy left goes 6, 3, -2, so three pins are kept and the
        /// fourth dropped. With energyRequired 0 or less, or no pins, the result is empty.
        /// </summary>
        private IList<QuestTaskPin> RandomizePins(IList<QuestTaskPin> questTaskPins, QuestModel quest)
        {
            questTaskPins = random.Shuffle(questTaskPins);

            var tasks = new List<QuestTaskPin>();
            for (int energyLeft = quest.config.energyRequired, i = 0; i < questTaskPins.Count && energyLeft > 0; i++)
            {
                var task = questTaskPins[i];
                tasks.Add(task);
                energyLeft -= task.clickAmount;
            }

            return tasks;
        }

        /// <summary>
        /// Picks the first open story or new-feature quest that has an AcquireResources goal, is
        /// not gender specific, and whose first still-needed goal is of the given type.
        /// GetAllOpenQuests lists the story quest before new-feature quests, so a matching story
        /// quest wins; null when none match.
        /// </summary>
        public QuestModel GetGateWithGoalTypeResources(GameResourceType type)
        {
            var currentActivePermanentQuests = GetAllOpenQuests();
            var gateQuests = currentActivePermanentQuests.FindAll(q => (q.config.type == QuestTypeEnum.NewFeature || q.config.type == QuestTypeEnum.Story) &&
                q.config.goalType == QuestGoalType.AcquireResources && !q.config.isGenderSpecific);

            foreach ( QuestModel quest in gateQuests )
            {
                if ( IsGateQuestForResource( quest,type ) )
                {
                    return quest;
                }
            }

            return null;
        }

        /// <summary>
        /// Selects story or new-feature quests whose first condition carries a resource condition
        /// list, whatever their goal type. IsGateQuestForResource then still checks goals for
        /// quests with an AcquireResources goal, and the first resource condition for the rest.
        /// </summary>
        public QuestModel GetGatedQuest(GameResourceType type)
        {
            var currentActivePermanentQuests = GetAllOpenQuests();
            var gateQuests = currentActivePermanentQuests.FindAll(q => (q.config.type == QuestTypeEnum.NewFeature ||
                q.config.type == QuestTypeEnum.Story) && q.config.conditions.FirstOrDefault () != null && q.config.conditions.FirstOrDefault().resourceConditions != null
                    && !q.config.isGenderSpecific);

            foreach ( QuestModel quest in gateQuests )
            {
                if ( IsGateQuestForResource( quest,type ) )
                {
                    return quest;
                }
            }

            return null;
        }

        /// <summary>
        /// Matches by resource id rather than type: a story or new-feature quest qualifies when its
        /// first condition has at least one resource condition and the first of those names the
        /// same id as the config resUtils returns for resEnum. Gender-specific quests are not
        /// excluded here, unlike the overload above.
        /// </summary>
        public QuestModel GetGatedQuest(GameResourceEnum resEnum)
        {
            var currentActivePermanentQuests = GetAllOpenQuests();
            var gateQuests = currentActivePermanentQuests.FindAll (q => (q.config.type == QuestTypeEnum.NewFeature ||
                q.config.type == QuestTypeEnum.Story) && q.config.conditions.Count > 0 && q.config.conditions.First ().resourceConditions.Count > 0);

            foreach ( QuestModel quest in gateQuests )
            {
                var questCondition = quest.config.conditions.First().resourceConditions.First().resource;

                var gameResConfig = resUtils.GetGameResourceConfig (resEnum);

                if( gameResConfig.id == questCondition.id )
                {
                    return quest;
                }
            }

            return null;
        }

        // Get a quest is available, which has a locked location, because the player is too low in status.
        public QuestModel GetQuestWithLockedLocation (GameResourceEnum id )
        {
            // Only allow one status prompt so far.
            if ( id == GameResourceEnum.PlayerImage )
            {
                // Returns the first open quest whose sidebar resource lock is a status points
                // requirement and that is not gender specific; quests with another kind of lock,
                // or none, are passed over.
                var currentActivePermanentQuests = GetAllOpenQuests();

                foreach ( QuestModel quest in currentActivePermanentQuests )
                {
                    QuestLock lockCondition = QuestSidebarUtils.GetResourceConditionLock( quest, resUtils, config.Characters, localization,
                        locationModel, locationSystemUtils );

                    if ( lockCondition != null && lockCondition.requirementType == LocationSystemUtils.LocationRequirements.RequirementType.StatusPoints )                         
                    {
                        if ( !quest.config.isGenderSpecific )
                        {
                            return quest;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// For an AcquireResources goal only the first goal the player still needs is checked: e.g.
        /// if resources A and B are both missing and A comes first in the returned array, the quest
        /// matches A's type but not B's. Once every goal is met it matches no type. Other quests
        /// are matched on the first resource condition of their first condition; without one the
        /// answer is false.
        /// </summary>
        public bool IsGateQuestForResource( QuestModel quest, GameResourceType type )
        {
            var questCondition = quest.config.conditions.FirstOrDefault();
            if( quest.config.goalType == QuestGoalType.AcquireResources )
            {
                var playerNeedsResourceGoals = resUtils.QuestGoalsGameResourcesPlayerNeeded( quest );

                if( playerNeedsResourceGoals.Length == 0 )
                {
                    return false;
                }

                var goal = playerNeedsResourceGoals.First();

                if( goal.resource.type == type )
                {
                    return true;
                }
            }
            else if( questCondition != null && questCondition.resourceConditions != null )
            {
                var resCondition = questCondition.resourceConditions.FirstOrDefault();
                if ( resCondition != null && resCondition.resource.type == type)
                {
                    return true;
                }
            }

            return false;
        }

        public bool HasGrindQuestForCharacter( CharacterConfig affiliatedCharacter )
        {
            // Only open grind quests are checked, so failed ones never count;
            // relationshipCharacter is compared to the argument with ==.
            var currentActivePermanentQuests = GetAllOpenQuests();
            var grindQuests = currentActivePermanentQuests.FindAll(q => q.config.type == QuestTypeEnum.Grind);
            if( grindQuests != null)
            {
                foreach( QuestModel q in grindQuests)
                {
                    if( q.config.relationshipCharacter == affiliatedCharacter)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Builds the per-task progress array from the accepted-state scene pins. tasksSetupOrder
        /// keeps each pin's index in the config list, so every TaskProgress gets its config
        /// position as taskId even after Order quests shuffle and trim the pins; e.g. config pins
        /// P0, P1, P2 shuffled and cut to P2, P0 give task ids 2 and 0. Without accepted scene
        /// objects the previous task data is left untouched.
        /// </summary>
        public void InitTasks(QuestModel quest)
        {
            if (quest.config.GetQuestAcceptedSceneObjects() == null)
            {
                return;
            }

            var questTaskPins = quest.config.GetQuestAcceptedSceneObjects().questTaskPins;

            // If the same pin object appears twice in the list, the later index wins.
            var tasksSetupOrder = new Dictionary<QuestTaskPin, int>();
            for (int i = 0; i < questTaskPins.Count; i++)
            {
                var t = questTaskPins[i];
                tasksSetupOrder[t] = i;
            }


            if (quest.config.type == QuestTypeEnum.Order)
            {
                questTaskPins = RandomizePins(questTaskPins, quest).ToList();
            }

            quest.vo.tasksProgress = new QuestVO.TaskProgress[questTaskPins.Count];
            for (int i = 0; i < questTaskPins.Count; i++)
            {
                var pin = questTaskPins[i];
                var maxProgress = pin.clickAmount;

                quest.vo.tasksProgress[i] = new QuestVO.TaskProgress(tasksSetupOrder[pin])
                {
                    currentProgress = 0,
                    maxProgress = maxProgress
                };
            }

            // activeTasks is reset to the config's initial amount, not to the number of tasks
            // built.
            quest.vo.activeTasks = quest.config.initialTaskAmount;
        }

        /// <summary>
        /// Reconciles saved task progress with the current config pins. Order quests are skipped
        /// because their array holds a random subset, so a count mismatch is expected. Otherwise an
        /// entry is appended for each pin index that has none; existing entries, including ones
        /// whose index no longer exists, are kept with their progress unchanged.
        /// </summary>
        public void UpdateTasks(QuestModel quest)
        {
            // no scene
            if (quest.config.GetQuestAcceptedSceneObjects() == null)
            {
                return;
            }

            var questTaskPins = quest.config.GetQuestAcceptedSceneObjects().questTaskPins;

            // IF there are the same amount of pins, or the pins were a randomized subset, return
            if (questTaskPins.Count == quest.vo.tasksProgress.Length || quest.config.type == QuestTypeEnum.Order)
            {
                return;
            }

            var tasksSetupOrder = new Dictionary<QuestTaskPin, int>();
            
            for (int i = 0; i < questTaskPins.Count; i++)
            {
                var t = questTaskPins[i];
                tasksSetupOrder[t] = i;
            }

            var tasksProgresses = new List<QuestVO.TaskProgress>(quest.vo.tasksProgress);
            for (int i = 0; i < questTaskPins.Count; i++)
            {
                var pin = questTaskPins[i];
                var pinNewTaskProgressId = tasksSetupOrder[pin];

                // Entries are matched by taskId, which InitTasks set to the pin's config index.
                var taskProgress = tasksProgresses.Find(x => x.taskId == pinNewTaskProgressId);

                if (taskProgress == null)
                {
                    var maxProgress = pin.clickAmount;
                    tasksProgresses.Add(new QuestVO.TaskProgress(pinNewTaskProgressId)
                    {
                        currentProgress = 0,
                        maxProgress = maxProgress
                    });
                }
            }

            quest.vo.tasksProgress = tasksProgresses.ToArray();
            // activeTasks returns to initialTaskAmount whenever the counts differed, even if no
            // entry was added.
            quest.vo.activeTasks = quest.config.initialTaskAmount;
        }

        /// <summary>
        /// With a current story quest model, delegates to the overload below. Without one but with
        /// a current episode, the episode's first quest is passed to MakeQuestAvailable and true is
        /// returned whatever that call decides; an empty episode or no episode gives false.
        /// </summary>
        public bool UpdateAvailableStoryQuest()
        {
            var storyQuestModel = questsModel.StoryQuestModel;

            if (this.CurrentStoryQuestModel != null)
            {
                return UpdateAvailableStoryQuest(this.CurrentStoryQuestModel);
            }
            else if (this.CurrentEpisode != null)
            {
                if (this.CurrentEpisode.quests.Length > 0)
                {
                    var quest = this.CurrentEpisode.quests[0];
                    MakeQuestAvailable(quest, storyQuestModel);
                    return true;
                }
                return false;
            }

            return false;
        }

        /// <summary>
        /// Acts only when the given quest is Collected: it makes the next uncollected quest of the
        /// current episode available with debugMode set, then always runs UpdateNewFeatureQuest,
        /// even when a story quest was just made available. The result is true if either step made
        /// something available; for any other state nothing changes and false is returned.
        /// </summary>
        public bool UpdateAvailableStoryQuest( QuestModel questModel )
        {
            bool madeQuestAvailable = false;

            if (questModel.State == QuestStateEnum.Collected)
            {
                var storyQuestsModel = questsModel.StoryQuestModel;
                QuestConfig questConfig;
                GetNotCollectedQuest(storyQuestsModel, out questConfig);

                if (questConfig != null && MakeQuestAvailable(questConfig, storyQuestsModel, true))
                {
                    madeQuestAvailable = true;
                }

                bool createdAvailableFeature = UpdateNewFeatureQuest();
                madeQuestAvailable = madeQuestAvailable ? true : createdAvailableFeature;
            }
            return madeQuestAvailable;
        }

        /// <summary>
        /// Keeps enabled quests of the current episode that are either not gender specific or match
        /// the user's RomanticInterest, then returns the first with no model yet or a model not
        /// Collected. E.g. Q1 collected, Q2 disabled, Q3 without a model gives Q3. Null when there
        /// is no current episode or every candidate is collected.
        /// </summary>
        public void GetNotCollectedQuest(IStoryQuestsModel storyQuestsModel, out QuestConfig questConfig)
        {
            if (CurrentEpisode != null)
            {
                var activeConfigs = CurrentEpisode.quests.FindAll(x => x.Disabled == false);
                activeConfigs = activeConfigs.FindAll(x => x.isGenderSpecific == false || x.questGender == userDataModel.RomanticInterest);
                questConfig = activeConfigs.Find(x => storyQuestsModel.GetQuest(x) == null || storyQuestsModel.GetQuest(x).State != QuestStateEnum.Collected);
            }
            else
            {
                questConfig = null;
            }
        }

        /// <summary>
        /// Offers every new-feature config to MakeQuestAvailable; each is tried even after an
        /// earlier success, and the result tells whether any succeeded.
        /// </summary>
        public bool UpdateNewFeatureQuest()
        {
            var newFeaturesQuests = questCollection.NewFeatureQuests;

            bool createdAvailableFeature = false;
            foreach (QuestConfig questConfig in newFeaturesQuests)
            {
                if (MakeQuestAvailable(questConfig, questsModel.newFeatureQuestModel))
                {
                    createdAvailableFeature = true;
                }
            }
            return createdAvailableFeature;
        }

        public bool UpdateAvailableRepeatableQuests()
        {
            // Same pattern for repeatable configs, against the repeatable quests model.
            var reapetableQuests = questCollection.RepeatableQuests;

            bool createdAvailableRepeatableQuests = false;
            foreach (var questConfig in reapetableQuests)
            {
                if (MakeQuestAvailable(questConfig, questsModel.repeatableQuestsModel))
                {
                    createdAvailableRepeatableQuests = true;
                }
            }
            return createdAvailableRepeatableQuests;
        }

        /// <summary>
        /// Common path for making a config available in a given quest model. A null config or model
        /// is only logged and yields false. Otherwise the command is built, injected, and executed
        /// through the resolved ICommandExecutor only when CanExecute holds, so false also means
        /// the command refused. For AcquireResources goals the popup flag is set afterwards, since
        /// that step looks up the quest model for the config.
        /// </summary>
        public bool MakeQuestAvailable(QuestConfig config, IAbstractQuestsModel questModel, bool debugMode = false)
        {
            bool madeQuestAvailable = false;
            if (config == null)
            {
                logger.Log("Quest Config is null. You may add the quest config to the episode config.");
            }
            else if (questModel == null)
            {
                logger.Log("QuestModel is null.");
            }
            else
            {
                var cmd = new MakeQuestAvailableCommand(config, questModel,debugMode:debugMode).Inject();
                if (cmd.CanExecute)
                {
                    this.Resolve<ICommandExecutor>().Execute(cmd);
                    madeQuestAvailable = true;

                    if( config.goalType == QuestGoalType.AcquireResources )
                    {
                        SetShowPopupAfterHookQuest( config );
                    }
                }
            }
            return madeQuestAvailable;
        }

        void SetShowPopupAfterHookQuest( QuestConfig config )
        {
            // For new features with a custom popup and that are made available by spending resources (hook quests), this sets it such that the new feature popup
            //shows up directly upon spending the final resource, instead of showing up after you continue.
            QuestModel quest = questsModel.GetQuest( config );
            // Both conditions are needed: without a custom popup, or while any resource goal is
            // still missing, the flag keeps its value.
            if( config.customPopUp != null && resUtils.PlayerHasAllResourceGoals( quest ) )
            {
                quest.ShowPopupAfterQuestComplete = false;
            }
        }

        /// <summary>
        /// Chooses which grind quest to launch next. A config is kept when a
        /// MakeQuestAvailableCommand built for it reports CanExecute; the command is only injected
        /// and tested here, never executed. Kept configs with an inactive model score that model's
        /// state timestamp and active ones are left out. E.g. A inactive at 1200, B inactive at
        /// 900, C with no model gives C; without C, B wins.
        /// </summary>
        public QuestConfig SelectOptimumGrindQuest()
        {
            GrindQuestsModel grindQuestModel = questsModel.grindQuestModel;

            var grindQuests = questCollection.GrindQuests;

            grindQuests = grindQuests.FindAll(x =>
            {
                var command = new MakeQuestAvailableCommand(x, grindQuestModel,false);
                command.Inject();

                return command.CanExecute;
            }).ToArray();

            var questLaunchDatas = new List<QuestLaunchData>();

            foreach (var grindQuest in grindQuests)
            {
                var quest = grindQuestModel.GetQuest(grindQuest);

                if (quest != null)
                {
                    if (quest.IsActive == false)
                    {
                        int timestamp = quest.vo.state.timeStamp;
                        questLaunchDatas.Add( new QuestLaunchData { config = grindQuest, timestamp = timestamp });
                    }
                }
                else
                {
                    questLaunchDatas.Add(new QuestLaunchData { config = grindQuest, timestamp = 0});
                }
            }
            // Min is FenbeVex.Utilities' extension: it picks the QuestLaunchData with the smallest
            // timestamp value, the first on ties; a quest never launched counts as 0 so it is
            // preferred. When the filtered list is empty, the result is null.
            var choosenOne = questLaunchDatas.Min(x => x.timestamp);

            return choosenOne == null ? null : choosenOne.config;
        }

        /// <summary>
        /// Closes a quest: spentEnergy is capped at energyRequired (12 spent with 10 required
        /// becomes 10), rewards are applied as one InGame transaction batch, the caller's list is
        /// then cleared, the state moves to Finished, and tracking is reported last. The resUtils
        /// and timeProvider parameters hide the injected fields of the same name, so the caller's
        /// instances are the ones used.
        /// </summary>
        public void FinishQuest(QuestModel quest, IList<GameResource> gameResources, IResourceUtils resUtils,
            FenbeVex.Utilities.ITimeProvider timeProvider, FenbeVex.Utilities.ITrackingUtilities trackUtils)
        {
            if (quest.vo.spentEnergy > quest.config.energyRequired)
            {
                quest.vo.spentEnergy = quest.config.energyRequired;
            }

            if (gameResources != null)
            {
                resUtils.ApplyTransactions(new TransactionBatch()
                {
                    transaction = gameResources.Select(x=>x.resource.ToTransaction(x.amount)).ToArray(),
                    type = TransactionBatchType.InGame
                });
            }

            // The list is emptied only after the batch has been built from it, so the caller gets
            // it back empty.
            if (gameResources != null)
            {
                gameResources.Clear();
            }

            quest.SetState(QuestStateEnum.Finished, timeProvider);

            trackUtils.QuestEventFinished(quest.config.name, this.CurrentStoryQuestName);
        }

        int CurrentStoryQuestId { get { return questsModel.StoryQuestModel.currentStoryQuestId; } }
        /// <summary>
        /// Falls back to the stored id as text when the current story quest config cannot be found
        /// in the current episode.
        /// </summary>
        public string CurrentStoryQuestName { get
        {
            if (this.CurrentStoryQuest != null)
            {
                return this.CurrentStoryQuest.name;
            }
            else
            {
                return this.CurrentStoryQuestId.ToString();
            }
        } }

        /// <summary>
        /// Resolves the season from currentSeasonId, then the episode whose id equals
        /// currentEpisodeId; null when either is not found. A null episode entry reached during the
        /// search throws, naming the season.
        /// </summary>
        public EpisodeConfig CurrentEpisode
        {
            get
            {
                var currentSeason = CurrentSeason;
                if (currentSeason != null)
                {
                    return currentSeason.episodes.Find(x =>
                     {
                         if (x == null)
                         {
                             throw new Exception("Episode in " + currentSeason.seasonName + " is null");
                         }
                         else
                         {
                             return x.id == questsModel.StoryQuestModel.currentEpisodeId;
                         }
                     });
                }
                return null;
            }
        }

        /// <summary>
        /// Compares by id with the last quest of the current episode; it expects a current episode
        /// with at least one quest, as neither is checked.
        /// </summary>
        public bool LastQuestInEpisode( QuestModel quest )
        {
            var episode = CurrentEpisode;
            var lastEpisodeQuest = episode.quests[ episode.quests.Length - 1 ];
            return quest.config.id == lastEpisodeQuest.id;
        }

		/// <summary>
		/// True only in the season whose id is 0, for a non-null quest that is last in its episode.
		/// CurrentSeason is read before quest is null-checked, so a current season must exist.
		/// </summary>
		public bool LastQuestOfFtueSeason( QuestModel quest )
		{
			bool returnValue = false;
			if( CurrentSeason.id == 0 && quest != null && LastQuestInEpisode( quest ) )
			{
				returnValue = true;
			}

			return returnValue;
		}

        /// <summary>
        /// Throws InvalidDataException when there is no current episode or the quest's id is not in
        /// it, then compares the config itself with the last entry by equality rather than by id.
        /// </summary>
        public bool IsQuestLastInCurrentEpisode(QuestConfig questConfig)
        {
            var episode = CurrentEpisode;
            if (episode == null || !episode.quests.Contains(x => x.id == questConfig.id))
            {
                throw new InvalidDataException($"could not find quest '{questConfig.id}' in current episode ({episode})");
            }

            var lastEpisodeQuest = episode.quests.Last();

            return lastEpisodeQuest == questConfig;
        }

        public SeasonConfig CurrentSeason
        {
            get
            {
                // Looked up on every read from the stored currentSeasonId; null if no season has
                // that id.
                return questCollection.AllSeasons.Find(x => x.id == questsModel.StoryQuestModel.currentSeasonId);
            }
        }

        public SeasonConfig PreviousSeason { get
            {
                // Picks the season whose id is one less than the current id, so it depends on ids,
                // not on list position; null when no such id exists.
                return questCollection.AllSeasons.Find(x => x.id == questsModel.StoryQuestModel.currentSeasonId -1);
            } }

        /// <summary>
        /// Next episode of the current season; past its last episode, the first episode of the next
        /// season, or null when there is no next season or it has no episodes. The if tests rely on
        /// the config types' conversion to bool.
        /// </summary>
        public EpisodeConfig NextEpisode
        {
            get
            {
                var nextEpisode = CurrentSeason.episodes.Next(CurrentEpisode);
                if (nextEpisode)
                {
                    return nextEpisode;
                }
                var nextSeason = NextSeason;
                if (nextSeason && nextSeason.episodes.Length > 0)
                {
                    return nextSeason.episodes[0];
                }
                return null;
            }
        }

        public SeasonConfig NextSeason
        {
            get
            {
                var nextSeason = questCollection.AllSeasons.Next(CurrentSeason);
                if (nextSeason)
                {
                    return nextSeason;
                }
                return null;
            }
        }

        /// <summary>
        /// Checks the current season, then the next one, before scanning all seasons in list order;
        /// the first season holding the episode (compared with ==) is returned, or null when none
        /// does. Without a current season the scan runs straight away.
        /// </summary>
        public SeasonConfig GetEpisodeSeason( EpisodeConfig episode )
        {
            SeasonConfig seasonToReturn = null;

            if ( CurrentSeason != null )
            {
                EpisodeConfig episode_Current = CurrentSeason.episodes.Find ( x => x == episode );
                if ( episode_Current != null )
                {
                    return CurrentSeason;
                }

                if ( NextSeason != null )
                {
                    var episode_Next = NextSeason.episodes.Find ( x => x == episode );
                    if ( episode_Next != null )
                    {
                        return NextSeason;
                    }
                }
            }

            foreach ( SeasonConfig season in questCollection.AllSeasons )
            {
                foreach ( EpisodeConfig ep in season.episodes )
                {
                    if ( ep == episode )
                    {
                        return season;
                    }
                }
            }

            return seasonToReturn;
        }

        /// <summary>
        /// The current episode's quest whose id equals currentStoryQuestId; a null quest entry
        /// reached in the search throws, naming the episode.
        /// </summary>
        public QuestConfig CurrentStoryQuest
        {
            get
            {
                var currentEpisode = CurrentEpisode;
                if (currentEpisode != null)
                {
                    return currentEpisode.quests.Find(x =>
                    {
                        if (x == null)
                        {
                            throw new Exception("Quest in " + currentEpisode.episodeName + " is null");
                        }
                        else
                        {
                            return x.id == questsModel.StoryQuestModel.currentStoryQuestId;
                        }
                    });
                }
                return null;
            }
        }

        /// <summary>
        /// Null when the current story quest config is not resolved; otherwise whatever the story
        /// quest model returns for that config.
        /// </summary>
        public QuestModel CurrentStoryQuestModel
        {
            get
            {
                QuestModel model = null;
                var quest = this.CurrentStoryQuest;
                if (quest != null)
                {
                    model = questsModel.StoryQuestModel.GetQuest(quest);
                }
                return model;
            }
        }

        /// <summary>
        /// Points story progress at the very start: first season, its first episode and that
        /// episode's first quest, set in that order. The first missing level throws
        /// InvalidDataException saying where it failed, and then none of the three setters runs.
        /// </summary>
        public void InitStoryQuestsDefaultValues()
        {
            var firstSeason = questCollection.AllSeasons.IsNullOrEmpty()
                ? null
                : questCollection.AllSeasons[0];

            if (firstSeason)
            {
                var firstEpisode = firstSeason.episodes.IsNullOrEmpty()
                    ? null
                    : firstSeason.episodes[0];

                if (firstEpisode)
                {
                    var firstStoryQuest = firstEpisode.quests.IsNullOrEmpty()
                        ? null
                        : firstEpisode.quests[0];

                    if (firstStoryQuest)
                    {
                        questsModel.StoryQuestModel.SetCurrentSeason(firstSeason);
                        questsModel.StoryQuestModel.SetCurrentEpisode(firstEpisode);
                        questsModel.StoryQuestModel.SetCurrentStoryQuest(firstStoryQuest.id);
                    }
                    else
                    {
                        throw new InvalidDataException($"could not find first quest in episode {firstEpisode}");
                    }
                }
                else
                {
                    throw new InvalidDataException($"could not find first episode in season {firstSeason}");
                }
            }
            else
            {
                throw new InvalidDataException($"could not find first season in list of seasons");
            }
        }

        /// <summary>
        /// Open quests from three sources in this order: grind quests that are open and not Failed,
        /// the current story quest if open, then open new-feature quests. Repeatable and tappable
        /// quests are not included, so the gating lookups built on this list never return them.
        /// </summary>
        public IList<QuestModel> GetAllOpenQuests()
        {
            var quests = new List<QuestModel>();

            var questModels = questsModel.grindQuestModel.CurrentQuests.ToArray();
            quests = questModels.FindAll(x => x.IsOpen && x.State != QuestStateEnum.Failed).ToList();

            if (this.CurrentStoryQuestModel != null && this.CurrentStoryQuestModel.IsOpen)
            {
                quests.Add(this.CurrentStoryQuestModel);
            }

            quests.AddRange(questsModel.newFeatureQuestModel.Quests.FindAll(x => x.IsOpen));

            return quests;
        }

        /// <summary>
        /// Collects active quests by kind, leaving out each QuestTypeEnum listed in ignore; with no
        /// arguments it returns story, new-feature, repeatable and grind quests in that order. E.g.
        /// GetAllActiveQuests(QuestTypeEnum.Grind) returns everything except grind quests. Tappable
        /// quests are not part of this list, and missing sub-models are skipped.
        /// </summary>
        public IList<QuestModel> GetAllActiveQuests(params Configs.QuestTypeEnum[] ignore)
        {
            var quests = new List<QuestModel>();

            if (!ignore.Contains(QuestTypeEnum.Story) && this.CurrentStoryQuestModel != null && this.CurrentStoryQuestModel.IsActive)
            {
                quests.Add(this.CurrentStoryQuestModel);
            }

            if (!ignore.Contains(QuestTypeEnum.NewFeature) && questsModel.newFeatureQuestModel != null)
            {
                quests.AddRange(questsModel.newFeatureQuestModel.Quests.FindAll(x => x.IsActive));
            }

            if (!ignore.Contains(QuestTypeEnum.Repeatable) && questsModel.repeatableQuestsModel != null)
            {
                quests.AddRange(questsModel.repeatableQuestsModel.Quests.FindAll(x => x.IsActive));
            }

            if ( !ignore.Contains( QuestTypeEnum.Grind ) && questsModel.grindQuestModel != null && questsModel.grindQuestModel.CurrentQuests != null )
            {
                IEnumerable<QuestModel> grindQuests = questsModel.grindQuestModel.CurrentQuests.FindAll( x => x != null && x.IsActive );
                quests.AddRange( grindQuests );
            }

            return quests;
        }

        public QuestModel GetTutorialQuest()
        {
            // First active quest flagged as tutorial that has never been completed, searched in
            // GetAllActiveQuests order; null if none.
            var quests = GetAllActiveQuests();
            var tutorialQuest = quests.Find(x => x.config.isTutorial && x.vo.timesQuestCompleted == 0);
            return tutorialQuest;
        }


        /// <summary>
        /// True once the current time reaches the period start plus the cooldown length; e.g. start
        /// 1000 and maxTappableQuestsCooldownSec 3600 give true from 4600 on.
        /// </summary>
        private bool tappableQuestsNewPeriodStarted
        {
            get
            {
                var tappableQuestsModel = questsModel.tappableQuestsModel;
                var newCooldownStartTimeStamp = tappableQuestsModel.firstQuestCompletedInThePeriodTimeStamp + gameConfig.tappableConfig.maxTappableQuestsCooldownSec;
                var foundNewReset = timeProvider.Timestamp >= newCooldownStartTimeStamp;

                return foundNewReset;
            }
        }

        /// <summary>
        /// Locks only when more than maxTappableQuestsAmount quests were completed in the period
        /// and the period has not run out. E.g. with max 3, four completions inside the period
        /// lock, three do not, and any count unlocks once the period has elapsed.
        /// </summary>
        public bool tappableQuestsCooldownActive
        {
            get
            {
                var tappableQuestsModel = questsModel.tappableQuestsModel;
                bool isOvereLimit = gameConfig.tappableConfig.maxTappableQuestsAmount < tappableQuestsModel.questsCompleteInThePeriod;
                var locked = tappableQuestsNewPeriodStarted ? false : isOvereLimit;

                return locked;
            }
        }

        /// <summary>
        /// Active or Accepted quests of every kind; Available ones are not counted here.
        /// </summary>
        IEnumerable<QuestModel> questsInSidebar
        {
            get
            {
                var availableAndAcceptedQuests = questsModel.AllQuests.FindAll(x => 
                            x.State == QuestStateEnum.Active || x.State == QuestStateEnum.Accepted);
                return availableAndAcceptedQuests;
            }
        }

        /// <summary>
        /// Characters already tied to these quests: the config's affiliated character when set,
        /// otherwise the character looked up by the id attached to the quest data. The set keeps
        /// each character once.
        /// </summary>
        HashSet<CharacterConfig> GetCharactersUsedInQuest(IEnumerable<QuestModel> availableAndAcceptedQuests)
        {
            HashSet<CharacterConfig> charactersUsedInQuests = new HashSet<CharacterConfig>();

            availableAndAcceptedQuests.ForEach(x =>
            {
                if (x.config.affiliatedCharacter != null)
                {
                    charactersUsedInQuests.Add(x.config.affiliatedCharacter);
                }
                else if (!string.IsNullOrEmpty(x.vo.characterAttachedId))
                {
                    var character = characters.GetCharacterConfig(x.vo.characterAttachedId);
                    charactersUsedInQuests.Add(character);
                }
            });

            return charactersUsedInQuests;
        }

        /// <summary>
        /// Offers tappable quests for the current location. It returns false without changes when
        /// an Available, Accepted or Active quest already has its current-state location equal to
        /// the current location, when there is no episode or tappable list, when no current
        /// location id is set, or while the cooldown is active. Otherwise it returns true, even if
        /// the location has no setup entry or nothing could be made available.
        /// </summary>
        public bool UpdateAvailableTappableQuests( IRandomGenerator rnd )
        {
            var episode = CurrentEpisode;
            var availableAndAcceptedQuests = questsModel.AllQuests.FindAll(x =>
                        x.State == QuestStateEnum.Available || x.State == QuestStateEnum.Accepted || x.State == QuestStateEnum.Active);

            LocationConfig currentLocation = locationConfig.GetLocationConfig( locationModel.CurrentLocationId );
            var alreadyCreatedPinForCurrentLocation = availableAndAcceptedQuests.Contains(x => x.config.GetQuestStateLocation(x.State) == currentLocation);

            if (episode != null && episode.tappableQuests != null && !alreadyCreatedPinForCurrentLocation)
            {
                var currentEpisodeTappableQuests = episode.tappableQuests.ToList();
            
                if (currentEpisodeTappableQuests != null && !string.IsNullOrEmpty(locationModel.CurrentLocationId))
                {
                    // Each quest's position in the episode list, added into the ordering key
                    // below.
                    var tappableQuestsOrder = new Dictionary<QuestConfig, int>();
                    for (int i = 0; i < currentEpisodeTappableQuests.Count; i++)
                    {
                        tappableQuestsOrder[currentEpisodeTappableQuests[i]] = i;
                    }

                    bool active = tappableQuestsCooldownActive;
                    if (!active)
                    {
                        // Start a new cooldown timer if needed
                        var tappableQuestsModel = questsModel.tappableQuestsModel;
                        // When the period has run out, the counter is zeroed and a new period
                        // starts now, before the remaining allowance is computed from that
                        // counter.
                        if (tappableQuestsNewPeriodStarted)
                        {
                            tappableQuestsModel.questsCompleteInThePeriod = 0;
                            tappableQuestsModel.firstQuestCompletedInThePeriodTimeStamp = timeProvider.Timestamp;
                        }

                        TappableQuestsSceneOptions tappableQuestsSetup = gameConfig.tappableConfig.tappableQuestsSetup.Find(x => x.location == currentLocation);
                        if (tappableQuestsSetup != null)
                        {
                            // Candidates are episode tappable quests whose affiliated character is
                            // not used by any sidebar quest and whose Accepted-state location is
                            // the current location; null entries are logged and dropped.
                            var charactersUsedInQuests = GetCharactersUsedInQuest(questsInSidebar);
                            var questsWithoutUsedCharacter = currentEpisodeTappableQuests.FindAll(x =>
                            {
                                if (x != null)
                                {
                                    return !charactersUsedInQuests.Contains(x.affiliatedCharacter);
                                }
                                else
                                {
                                    logger.LogWarning("Tappable Quest utilities", "Config of tappable quests for the Episode is corrupted");
                                }
                                return false;
                            });
                            questsWithoutUsedCharacter = questsWithoutUsedCharacter.ToList().FindAll(x=>x.GetQuestStateLocation(QuestStateEnum.Accepted)==currentLocation);

                            // The number offered is the smallest of the period allowance left, the
                            // location's setup limit and the candidate count; e.g. max 5 with 2
                            // completed leaves 3, and setup limit 2 with 4 candidates gives 2. A
                            // remainder of 0 or less offers none.
                            var amountLimitRemainingForTheCooldown = gameConfig.tappableConfig.maxTappableQuestsAmount - tappableQuestsModel.questsCompleteInThePeriod;
                            var tappableQuestsSetup_limit = Math.Min(amountLimitRemainingForTheCooldown, tappableQuestsSetup.limit);
                            tappableQuestsSetup_limit = Math.Min(tappableQuestsSetup_limit, questsWithoutUsedCharacter.Count());

                            // Ordering key is the completion time stored in the tappable model for
                            // the quest plus its position in the episode list.
                            questsWithoutUsedCharacter.CustomOrderBy(x => tappableQuestsModel.GetQuestCompletedTime(x.id) + tappableQuestsOrder[x]);

                            for (var i = 0; i < tappableQuestsSetup_limit; i++)
                            {
                                // Quests are taken from the front of the list up to the limit;
                                // each goes to MakeQuestAvailable against the tappable quests
                                // model, which can still refuse it.
                                var questConfig = questsWithoutUsedCharacter[i];
                                this.MakeQuestAvailable(questConfig, questsModel.tappableQuestsModel);
                            }
                        }
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
