/*
 * Extension methods over QuestConfig that classify a quest by its type and tutorial type, read
 * per-state scene data (locations, scene names, pins, clue items, player position, doors), filter
 * resource conditions and build reward transactions. Nearly every lookup goes through
 * GetQuestSceneObjects, which loads the scene-object collection by quest id through the resolved
 * resource manager on first use and stores it back on the config; conversations are loaded the
 * same way. Most state lookups treat Active as Accepted, but GetQuestStateSceneObject maps Active
 * to Finished. Clue lookups are cached per quest in a static dictionary, and GetRewards merges
 * hand-declared rewards scaled by completion with generated auto rewards.
 */
using System;
using System.Collections.Generic;
using FenbeVex.Configs;
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.Enums;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.LocationSystem;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.ResourcesEngine;
using FenbeVex.RewadsSystem;
using FenbeVex.Utilities;
using FenbeVex.Utilities.RandomGenerators;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using UnityEngine;

namespace FenbeVex.Game.QuestSystem.Utilities
{
    public static class QuestConfigExtension
    {
        #region PublicProperties

        public static bool IsTypeGrind(this QuestConfig config)
        {
            return config.type == QuestTypeEnum.Grind;
        }

        public static bool IsTypeStory(this QuestConfig config)
        {
            return config.type == QuestTypeEnum.Story;
        }

        public static bool IsTypeNewFeature(this QuestConfig config)
        {
            return config.type == QuestTypeEnum.NewFeature;
        }

        public static bool IsStatusTutorial(this QuestConfig config)
        {
            return config.tutorialType == QuestConfig.TutorialType.Status;
        }

        public static bool IsAppointmentTutorial(this QuestConfig config)
        {
            return config.tutorialType == QuestConfig.TutorialType.Appointment;
        }

        public static bool IsCareerStartJobTutorial(this QuestConfig config)
        {
            return config.tutorialType == QuestConfig.TutorialType.CareerStartJob;
        }

        public static bool IsRelationshipQuestTutorial(this QuestConfig config)
        {
            return config.tutorialType == QuestConfig.TutorialType.RelationshipQuestCall;
        }

        /// <summary>
        /// Scans the scene objects linearly and returns true on the first entry whose state
        /// matches; an empty collection gives false.
        /// </summary>
        public static bool HasObject(this QuestConfig config, QuestStateEnum state)
        {
            foreach (var currentQuestConfig in config.GetQuestSceneObjects())
            {
                if (currentQuestConfig.state == state)
                {
                    return true;
                }
            }

            return false;
        }

        public static bool hasQuestEvent(this QuestConfig config)
        {
            //standard pins
            var numberOfStandardPins = config.NumberOfPins(TaskPinType.Standard);
            // A quest counts as having an event only when it needs energy and its Accepted scene
            // object has at least one Standard or Desperate pin, so a quest with energyRequired of
            // 0 is never an event.
            if (numberOfStandardPins > 0 && config.energyRequired > 0) return true;

            var numberOfDesperatePins = config.NumberOfPins(TaskPinType.Desperate);
            if (numberOfDesperatePins > 0 && config.energyRequired > 0) return true;

            return false;
        }

        /// <summary>
        /// Counts only the pins of the first Accepted scene object whose pin list is not null;
        /// other scene objects are not summed, and the result is 0 when no such object exists.
        /// </summary>
        public static int NumberOfPins(this QuestConfig config, TaskPinType taspPinType)
        {
            var numberOfPins = 0;
            var sceneObjects = config.GetQuestSceneObjects();

            foreach (var sceneObject in sceneObjects)
            {
                if (sceneObject.state == QuestStateEnum.Accepted)
                {
                    if (sceneObject.questTaskPins != null)
                    {
                        // For example, pins [Standard, Desperate, Standard] give 2 for Standard
                        // and 1 for Desperate.
                        return sceneObject.questTaskPins.FindAll(x => x.type == taspPinType).Count;
                    }
                }
            }

            return numberOfPins;
        }

        public static bool CanStartQuestPhoneCallInScene(this QuestConfig quest, string curSceneName)
        {
            {
                var sceneNameAtAccepted = quest.GetQuestStateSceneName(QuestStateEnum.Accepted);

                // When the quest has no location at Accepted, the scene name is empty, so any
                // non-empty current scene allows the call.
                var result = !curSceneName.Equals(sceneNameAtAccepted);
                return result;
            }
        }

        // Will return String.Empty if there are no locations and sceneName for this state
        // or if everything is ok but is no scene for the state,
        // e.g. the player must drive somewhere
        public static string GetQuestStateSceneName(this QuestConfig config, QuestStateEnum state)
        {
            var preferedLocation = config.GetQuestStateLocation(state);
            // An Accepted scene object without a location also yields an empty name, which callers
            // cannot tell apart from a quest with no Accepted entry.
            return preferedLocation == null ? string.Empty : preferedLocation.SceneName;
        }

        public static QuestSceneObjects GetQuestStateSceneObject(this QuestConfig config, QuestStateEnum state)
        {
            // Unlike the location and position lookups, Active is read from the Finished scene
            // object here; the result is null when no entry matches.
            if (state == QuestStateEnum.Active)
                state = QuestStateEnum.Finished;

            return config.GetQuestSceneObjects().Find(x => x.state == state);
        }

        // Will return null if there is no location for this state,
        // e.g. the player must drive somewhere
        public static LocationConfig GetQuestStateLocation(this QuestConfig config, QuestStateEnum state)
        {
            LocationConfig result = null;

            // The Active state has no scene object of its own, so its location is taken from the
            // Accepted entry.
            if (state == QuestStateEnum.Active)
                state = QuestStateEnum.Accepted;

            foreach (var currentQuestConfig in config.GetQuestSceneObjects())
            {
                if (currentQuestConfig.state == state)
                {
                    if (currentQuestConfig.location != null)
                    {
                        result = currentQuestConfig.location;
                    }
                    // The loop stops at the first matching entry even when its location is null,
                    // so a later entry with the same state and a location is never used.
                    break;
                }
            }

            return result;
        }

        public static float GetQuestPlayerPositionAtState(this QuestConfig config, QuestStateEnum state)
        {
            if (state == QuestStateEnum.Active)
                state = QuestStateEnum.Accepted;

            var conversation = config.GetQuestSceneObjects().Find(x => x.state == state);

            if (conversation != null)
            {
                // Looks for the character flagged as the player among the scene object's
                // characters; the x position is what the caller gets back.
                var playerCharacter = conversation.questCharacters.Find(x => x.character.isPlayer);
                if (playerCharacter != null)
                {
                    return playerCharacter.characterPosX;
                }
            }

            // -1 signals that no scene object exists for the state or that it has no player
            // character.
            return -1;
        }

        /// <summary>
        /// Result of one clue search: the discovery item found and its index within its own scene
        /// object's pin list, or null and -1 when nothing is found.
        /// </summary>
        private class ClueData
        {
            public GameResourceConfig config;
            public int index;
        }

        /// <summary>
        /// Per-quest cache for GetClueConfig and GetDiscoveryItemIndex. Because it is static, each
        /// entry, including a not-found result, is computed once and reused for the rest of the
        /// process.
        /// </summary>
        private static IDictionary<QuestConfig, ClueData> questToClue = new Dictionary<QuestConfig, ClueData>();

        //finds the first clue that is situated in accepted state in the scene objects
        private static ClueData FindClueData(QuestConfig quest)
        {
            // Accepted scene objects are searched in list order and the first pin carrying a
            // discovery item wins; the index restarts at 0 for each scene object, so it is not a
            // position across all scenes.
            var sceneObjects = quest.GetQuestSceneObjects().FindAll(x => x.state == QuestStateEnum.Accepted);

            foreach (var eachScene in sceneObjects)
                for (var i = 0; i < eachScene.questTaskPins.Count; i++)
                {
                    var pin = eachScene.questTaskPins[i];
                    if (pin.discoveryItem != null)
                    {
                        return new ClueData {config = pin.discoveryItem, index = i};
                    }
                }

            return new ClueData {config = null, index = -1};
        }

        /// <summary>
        /// Runs the same search as FindClueData but neither reads nor fills the cache, so it
        /// reflects the current scene objects on every call.
        /// </summary>
        public static int GetPinIdWhichHasAClue(this QuestConfig quest)
        {
            var sceneObjects = quest.GetQuestSceneObjects().FindAll(x => x.state == QuestStateEnum.Accepted);

            foreach (var eachScene in sceneObjects)
                for (var i = 0; i < eachScene.questTaskPins.Count; i++)
                {
                    var pin = eachScene.questTaskPins[i];
                    if (pin.discoveryItem != null)
                    {
                        return i;
                    }
                }

            return -1;
        }

        public static GameResourceConfig GetClueConfig(this QuestConfig quest)
        {
            // GetClueConfig and GetDiscoveryItemIndex share one cached ClueData, so whichever runs
            // first fills the entry for both.
            if (!questToClue.TryGetValue(quest, out var found))
            {
                var data = FindClueData(quest);
                questToClue[quest] = data;
                found = data;
            }

            return found.config;
        }

        public static int GetDiscoveryItemIndex(this QuestConfig quest)
        {
            if (!questToClue.TryGetValue(quest, out var found))
            {
                var data = FindClueData(quest);
                questToClue[quest] = data;
                found = data;
            }

            return found.index;
        }

        /// <summary>
        /// A quest is a discovery quest when any Accepted pin carries a discovery item, as found
        /// through the cache.
        /// </summary>
        public static bool IsDiscoveryQuest(this QuestConfig quest)
        {
            var clue = quest.GetClueConfig();
            return clue != null;
        }

        public static bool QuestCanBeFinishedEarly(this QuestConfig quest)
        {
            // Needs a positive eventDuration and no clue pin; discovery quests are never eligible.
            return quest.eventDuration > 0 && quest.IsDiscoveryQuest() == false;
        }

        /// <summary>
        /// Returns the first Accepted scene object, or null if there is none.
        /// </summary>
        public static QuestSceneObjects GetQuestAcceptedSceneObjects(this QuestConfig quest)
        {
            foreach (var eachScene in quest.GetQuestSceneObjects())
            {
                if (eachScene.state == QuestStateEnum.Accepted)
                    return eachScene;
            }

            return null;
        }

        public static GameResourceTransaction[] GetRewards(this QuestConfig questConfig, bool questComplete,
            float completionPercentage, IGameResourceCollection allGameResources, GameConfig gameConfig,
            IResourceUtils resUtils, RewardsSystemUtils rewardUtils, IGameResourceModel resModel,
            IRandomGenerator random, CharacterConfig attachedCharacter)
        {
            var rewards = new List<GameResourceTransaction>();
            // When hasReward is false, the result is an empty array and no auto rewards are
            // generated.
            if (questConfig.hasReward)
            {
                // The failed or completed list is picked by questComplete, and each entry is then
                // scaled by completionPercentage.
                var inputRewards = !questComplete
                    ? questConfig.questFailedTransaction
                    : questConfig.questCompletedTransaction;

                rewards = new List<GameResourceTransaction>(inputRewards.Select(x =>
                {
                    if (x.resource != null)
                        return new GameResourceTransaction(x.resource, Mathf.CeilToInt(x.minValue * completionPercentage));
                    // A missing resource throws in play mode; outside play mode the entry becomes
                    // null in the list instead.
                    if (Application.isPlaying)
                        throw new Exception("Null resource in quest config " + questConfig.name);
                    return null;
                }));

                if (questConfig.questCompletedAutoRewards)
                {
                    // Tappable quests get a fixed random pair of rewards; every other type gets
                    // rewards derived from energyRequired and the game's reward modifiers.
                    IList<GameResourceTransaction> autoRewards = questConfig.type is QuestTypeEnum.Tappable
                        ? GetAutoRewardsForTappableQuests(random, allGameResources, attachedCharacter)
                        : GetAutoRewardsForRegularQuests(questConfig, attachedCharacter, questComplete,
                            completionPercentage, allGameResources, gameConfig, resUtils, rewardUtils, resModel,
                            random);

                    // Add auto rewards if it is not declared by hand
                    foreach (var rewardTransaction in autoRewards)
                    {
                        // An auto reward is added only when no hand-declared reward has the same
                        // resource id, so a reward declared in the config takes precedence over
                        // the generated one.
                        if (!rewards.Contains(x =>
                                x.resource != null && x.resource.id == rewardTransaction.resource.id))
                        {
                            rewards.Add(rewardTransaction);
                        }
                    }
                }
            }

            return rewards.ToArray();
        }

        private static GameResourceTransaction[] GetAutoRewardsForRegularQuests(QuestConfig questConfig,
            CharacterConfig character, bool questComplete, float completionPercentage,
            IGameResourceCollection allGameResources, GameConfig gameConfig, IResourceUtils resUtils,
            RewardsSystemUtils rewardUtils, IGameResourceModel resModel, IRandomGenerator random)
        {
            // The player's experience level chooses the energy and reward multipliers, which apply
            // only to Standard quests; every other type keeps both at 1.
            var playerLevel = resUtils.GetValue(GameResourceEnum.ExperienceLevel);

            var energyMultiplier = 1f;
            var rewardMultiplier = 1f;

            if (questConfig.type == QuestTypeEnum.Standard)
            {
                var levelMultipliers = resUtils.GetLevelMultiplier(playerLevel);
                energyMultiplier = levelMultipliers.EnergyMultiplierForLevel(playerLevel);
                rewardMultiplier = levelMultipliers.RewardMultiplierForLevel(playerLevel);
            }

            var cashConfig = allGameResources.GetGameResource(GameResourceEnum.Cash);
            var xpConfig = allGameResources.GetGameResource(GameResourceEnum.Experience);
            var energyConfig = allGameResources.GetGameResource(GameResourceEnum.Energy);
            var energyRequired = questConfig.energyRequired;
            var transactions = new List<GameResourceTransaction>();

            // Rewards calculated

            QuestRewadModifier questRewardModifier = null;

            questRewardModifier = gameConfig.GetRewardModifier(questConfig.type);

            // The full reward scales linearly with energy: a cash modifier of 2, energyRequired 10
            // and an energy multiplier of 1.5 give 30, kept as a float until the percentage is
            // applied.
            var fullCompletionCashReward =
                questRewardModifier.fullCompletionCashModifier * energyRequired * energyMultiplier;
            // Failed rewards come from the full amount and ignore completionPercentage: 30 with a
            // failed modifier of 0.25 gives CeilToInt(7.5) = 8.
            var fullCompletionFailedCashReward =
                Mathf.CeilToInt(fullCompletionCashReward * questRewardModifier.failedCashModifier);
            var fullCompletionXPReward =
                questRewardModifier.fullCompletionXPModifier * energyRequired * energyMultiplier;
            var fullCompletionFailedXPReward =
                Mathf.CeilToInt(fullCompletionXPReward * questRewardModifier.failedXPModifier);

            var fullCompletionRelationshipReward = 0;
            var fullCompletionFailedRelationshipReward = 0;
            GameResourceConfig relationshipConfig = null;

            if (character != null)
            {
                // Relationship points exist only when a character is attached; unlike cash and XP,
                // the full amount is rounded up before the failed modifier or the percentage is
                // applied.
                fullCompletionRelationshipReward = Mathf.CeilToInt(questRewardModifier.fullCompletionRelationshipModifier
                                                                   * energyRequired * energyMultiplier);
                fullCompletionFailedRelationshipReward = Mathf.CeilToInt(fullCompletionRelationshipReward *
                                                                         questRewardModifier
                                                                             .failedRelationshipModifier);
                relationshipConfig = character.relationShipPoints;
            }

            if (questComplete)
            {
                // Completed quests scale the full reward by completion: 30 at 0.5 gives 15.
                var cashReward = Mathf.CeilToInt(fullCompletionCashReward * completionPercentage);
                transactions.Add(cashConfig.ToTransaction(cashReward));

                var xpReward = Mathf.CeilToInt(fullCompletionXPReward * completionPercentage);
                transactions.Add(xpConfig.ToTransaction(xpReward));

                if (relationshipConfig != null)
                {
                    var relationshipReward = Mathf.CeilToInt(fullCompletionRelationshipReward * completionPercentage);
                    transactions.Add(relationshipConfig.ToTransaction(relationshipReward));
                }

                // Two separate random draws are made. The first decides whether the bonus happens
                // at all, and the second scales it: probability 0.2 passes on a draw of 0.1, then
                // a second draw of 0.5 with a bonus of 10 and multiplier 1 gives 5 energy.
                if (random.NextFloat() <= gameConfig.questCompleteRandomEnergyProbability)
                {
                    var randomEnergy =
                        Mathf.CeilToInt(random.NextFloat() * gameConfig.questCompleteRandomEnergyBonus *
                                        rewardMultiplier);
                    transactions.Add(energyConfig.ToTransaction(randomEnergy));
                }
            }
            else
            {
                // Failed quests always get the reduced cash and XP, plus relationship points when
                // a character is attached.
                transactions.Add(cashConfig.ToTransaction(fullCompletionFailedCashReward));
                transactions.Add(xpConfig.ToTransaction(fullCompletionFailedXPReward));

                if (relationshipConfig != null)
                    transactions.Add(relationshipConfig.ToTransaction(fullCompletionFailedRelationshipReward));
            }

            // A full-energy reward is rebuilt as a new transaction from the resource and value
            // computed by the rewards utility, and it is skipped when that value is 0.
            if (questConfig.fullEnergyReward)
            {
                var fullEnergyReward = rewardUtils.GetFullEnergyTransaction(allGameResources, resUtils);
                var realTransaction =
                    new GameResourceTransaction(fullEnergyReward.resource, fullEnergyReward.Value);

                if (realTransaction.Value != 0)
                {
                    transactions.Add(realTransaction);
                }
            }

            return transactions.ToArray();
        }

        private static GameResourceTransaction[] GetAutoRewardsForTappableQuests(IRandomGenerator random,
            IGameResourceCollection allGameResources, CharacterConfig attachedCharacter)
        {
            // Always returns exactly two transactions: one energy point, then either cash or a
            // character-based reward.
            var transactions = new GameResourceTransaction[2];

            transactions[0] = new GameResourceTransaction(
                GameResourceEnum.Energy.ResourceEnumToConfig(allGameResources), 1);

            // Each branch has an even chance: a draw of 0.5 or above gives 7 cash.
            if (random.NextFloat() >= 0.5f)
            {
                transactions[1] = new GameResourceTransaction(
                    GameResourceEnum.Cash.ResourceEnumToConfig(allGameResources), 7);
            }
            else
            {
                // Without an attached character, the 5 points go to experience instead of
                // relationship points.
                if (attachedCharacter == null)
                {
                    transactions[1] = new GameResourceTransaction(
                        GameResourceEnum.Experience.ResourceEnumToConfig(allGameResources), 5);
                }
                else
                {
                    transactions[1] = new GameResourceTransaction(
                        attachedCharacter.relationShipPoints, 5);
                }
            }

            return transactions;
        }

        public static List<QuestConditionGameResource> GetResourceConditionsForState(this QuestConfig quest,
            QuestStateEnum state)
        {
            var resourceConditionsForState = new List<QuestConditionGameResource>();
            // Collects the resource conditions of every condition block whose state matches, in
            // declaration order, and skips entries with no resource or an amount of 0.
            foreach (var eachCondition in quest.conditions)
                if (eachCondition.state == state)
                    foreach (var eachGameResourceCondition in eachCondition.resourceConditions)
                        if (eachGameResourceCondition.resource != null && eachGameResourceCondition.amount != 0)
                            resourceConditionsForState.Add(eachGameResourceCondition);

            return resourceConditionsForState;
        }

        public static QuestConditionGameResource GetFirstQuestConditionGameResource(this QuestConfig quest,
            QuestStateEnum state)
        {
            // A null quest or a state without usable resource conditions gives null rather than
            // throwing.
            if (quest != null)
            {
                var gameResourceConditions = quest.GetResourceConditionsForState(state);
                if (gameResourceConditions.Count > 0)
                    return gameResourceConditions.First();
            }

            return null;
        }

        public static QuestConversationCollection GetConversationCollection(this QuestConfig questConfig)
        {
            IConversationCollection conversation = questConfig;
            // A collection that is missing or has an empty name is reloaded from the path built
            // from the quest id, and the loaded asset is stored back on the config for later
            // calls.
            if (conversation.ConversationCollection == null ||
                string.IsNullOrEmpty(conversation.ConversationCollection.name))
            {
                var resMan = FenbeVex.IoC.InjectableExtensions.Resolve<IResourceManager>();
                conversation.ConversationCollection =
                    resMan.LoadAsset<QuestConversationCollection>($"Convs/C{questConfig.id}");
            }

            return conversation.ConversationCollection;
        }
        
        public static QuestConversations[] GetConversations(this QuestConfig questConfig)
        {
            return questConfig.GetConversationCollection().conversations;
        }

        public static QuestSceneObjectsCollection GetSceneObjectsCollection(this QuestConfig questConfig)
        {
            IQuestSceneObjectsCollection interfaceMy = questConfig;
            // The collection is loaded only once, when it is null, and the result is cached on the
            // config through the interface.
            if (interfaceMy.QuestSceneObjectsCollection == null)
            {
                var resMan = FenbeVex.IoC.InjectableExtensions.Resolve<IResourceManager>();
                // Any exception while loading is swallowed, so a missing asset falls through to
                // the empty fallback below.
                try
                {
                    interfaceMy.QuestSceneObjectsCollection =
                        resMan.LoadAsset<QuestSceneObjectsCollection>($"QuestSceneObjects/QSO{questConfig.id}");
                }
                catch { }
                // The empty instance is stored too, so a quest without an asset is not looked up
                // again and its scene-object list has no entries.
                if (interfaceMy.QuestSceneObjectsCollection == null)
                    interfaceMy.QuestSceneObjectsCollection = ScriptableObject.CreateInstance<QuestSceneObjectsCollection>();
            }

            return interfaceMy.QuestSceneObjectsCollection;
        }

        public static List<QuestSceneObjects> GetQuestSceneObjects(this QuestConfig questConfig)
        {
            // Every scene-object query in this class goes through here, so the first query on a
            // quest triggers the asset load.
            return questConfig.GetSceneObjectsCollection().questSceneObjects;
        }

        public static void CreateQuestSceneObject(QuestConfig questConfig)
        {
        }

        public static LocationConfig GetDoorAtAccepted(this QuestConfig quest, LocationConfig acceptedLocation)
        {
            LocationConfig result = null;
            // A door is looked up only for an outdoor Accepted location; indoor or null locations
            // give null.
            if (acceptedLocation != null && acceptedLocation.outdoor)
            {
                // Null entries in the scene-object list are skipped while looking for the Accepted
                // entry.
                var soAtAccepted = quest.GetQuestSceneObjects().Find((x) =>
                {
                    return x != null && x.state == QuestStateEnum.Accepted;
                });

                // The door is the street room of the house that the Accepted scene object stands
                // in front of; without a house the result stays null.
                var house = soAtAccepted.inFrontOfHouse;
                if (house != null)
                {
                    result = house.streetRoom;
                }
            }
            return result;
        }


        #endregion
    }
}
