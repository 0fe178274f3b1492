/*
 * Upgrades a saved game state from version 0 to version 1 by deserializing the JSON into a
 * GlobalModel, editing it in place and serializing it back. Migrate calls
 * FixBalancingChangesforV0. That method loads the version 0 GameConfig from resources and passes
 * it, with the current config.Game, to a fixed sequence of steps: energy reset, XP rescaling, wait
 * timer backdating for accepted quests, relationship point rescaling for each qualifying
 * character, removal of three locations, and a rewrite of quest energy and task progress. Every
 * step edits the same GlobalModel. The injected fields must be filled before Migrate runs, since
 * the steps read them directly.
 */
using System;
using Hollywood.Configs;
using Hollywood.Models;
using FenbeVex.Configs;
using FenbeVex.Core.Migration;
using FenbeVex.IoC;
using FenbeVex.ResourcesEngine;
using FenbeVex.UserResourceEngine.Models;
using Newtonsoft.Json;
using FenbeVex.Utilities;
using UnityEngine;
using FenbeVex.Utilities.TimeUtils;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.Game.QuestSystem.Utilities;

namespace Assets.FenbeVex.Core.Migration.MigrationTasks
{
    public class MigrationTask00 : IMigrationTask, Injectable
    {
        [Inject] private IResourceManager resManager;
        [Inject] private Config config;
        [Inject] private IQuestCollectionConfig questCollectionConfig;

        /// <summary>
        /// Must stay 0: MigrationManager sorts tasks by this value and requires it to equal the
        /// task's index, so this task is the one applied to version 0 states.
        /// </summary>
        public int OldVersion
        {
            get
            {
                return 0;
            }
        }

        public string Migrate(string oldState)
        {
            var userModel = JsonConvert.DeserializeObject<GlobalModel>(oldState);
            FixBalancingChangesforV0(userModel);
            // Stamped after the fixes so the serialized output reports version 1; MigrationTask01
            // checks this field before rerunning its quest fix.
            userModel.stateVersion = 1;
            return JsonConvert.SerializeObject(userModel);
        }

        void FixBalancingChangesforV0(GlobalModel globalModel)
        {
            // The old balancing values come from a separate resource path, so the XP and
            // relationship fixes below can compare the old and new thresholds for the same level.
            GameConfig oldGameConfig = resManager.Load<GameConfig>("Data_Old/V0/GameConfig");
            GameResourceModel resources = globalModel.gameResources;

            FixEnergyBalancingChanges(oldGameConfig, config.Game, globalModel);
            FixXPBalancingChanges(oldGameConfig, config.Game, resources);
            FixWaitTimerBalancingChanges(globalModel);

            CharacterConfig[] characterConfigs = config.Characters.characters;
            // Only characters with level-up rewards and both relationship resources set are
            // rescaled; the null checks matter because FixRpBalancingChanges reads .id on both
            // resources.
            characterConfigs = characterConfigs.FindAll(x => x.relationshipLevelUpReward.Length > 0 && x.relationShipPoints != null && x.relationShipLevel != null).ToArray();
            // The loop variable shadows the injected config field, which is why the call inside
            // reaches the field through this.config.
            foreach (var config in characterConfigs)
            {
                FixRpBalancingChanges(oldGameConfig, this.config.Game, config, resources);
            }

            FixLockedLocations(globalModel);
            FixQuestEventPercentageForTheNewEnergySystem(globalModel);
        }

        public void FixLockedLocations(GlobalModel globalModel)
        {
            globalModel.locationsModel.RemoveLocation("ParkStreet_Cafe_Int");
            globalModel.locationsModel.RemoveLocation("ParkStreet_Office_Int_Lobby");
            globalModel.locationsModel.RemoveLocation("ParkStreet_Office_Int_Room");
        }

        /// <summary>
        /// we fix active quests saved data because we change quest remind wait time interval from 4 hours to 1 hour
        /// </summary>
        /// <param name="globalModel"></param>
        public void FixWaitTimerBalancingChanges(GlobalModel globalModel)
        {
            var timeProvider = new global::FenbeVex.Utilities.TimeUtils.TimeProvider();
			// A fresh TimeProvider with a new model supplies the current Timestamp for both the
			// wait check and the backdated stamp.
			timeProvider.Model = new TimeProviderModel();
            QuestVO[] questVos = globalModel.questsModel.AllQuestVos;
            // Only Accepted quests are handled here; Active and Finished quests are rewritten by
            // FixQuestEventPercentageForTheNewEnergySystem.
            var activeQuests = questVos.FindAll(x => x.state.type == QuestStateEnum.Accepted);

            foreach (var vo in activeQuests)
            {
                QuestConfig config = questCollectionConfig.GetQuestById(vo.id);
                // Saved quests with no config in the current collection are left unchanged.
                if (config == null)
                {
                    continue;
                }

                var questModel = new QuestModel();
                questModel.Init(config, vo);
                // Only quests still waiting are touched: their stamp is moved to exactly
                // config.waitTime before the current Timestamp, and the quest is flagged as new.
                if (questModel.GetWaitTimeLeft(timeProvider) > 0)
                {
                    //we set the longest possible wait timer
                    questModel.vo.state.timeStamp = timeProvider.Timestamp - questModel.config.waitTime;
                    questModel.vo.newQuest = true;
                }
            }
        }

        /// <summary>
        /// we reset the moment the user's energy was last empty
        /// </summary>
        /// <param name="globalModel"></param>
        public void FixEnergyBalancingChanges(GameConfig oldGameConfig, GameConfig gameConfig, GlobalModel globalModel)
        {
            // Neither config parameter is read; the only change is this zeroed value on the user
            // model.
            globalModel.user.SetLastEmptyEnergyAt(0);
        }

        public void FixXPBalancingChanges(GameConfig oldGameConfig, GameConfig gameConfig, IGameResourceModel gameResourceModel)
        {
            // Fixed resource ids, used as they stand; GetCurrentValue and SetValue key the XP and
            // level values by them.
            int xpId = 4;
            int levelId = 8;

            int xp = gameResourceModel.GetCurrentValue(xpId);
            int level = gameResourceModel.GetCurrentValue(levelId);

            int oldXPLimit = GameConfigHelper.GetExperienceForLevel(oldGameConfig, level);
            int newXPLimit = GameConfigHelper.GetExperienceForLevel(gameConfig, level);
            // XP keeps the same fraction of the current level's threshold when that threshold
            // changed. Example: xp 50 with an old limit of 100 and a new limit of 200 gives 0.5
            // and a new value of 100; xp 33, old 100, new 50 gives 16.5, which the int cast
            // truncates to 16. Equal limits leave the value untouched.
            if (oldXPLimit != newXPLimit)
            {
                float percentage = ((float)xp) / oldXPLimit;
                int newRXP = (int)(percentage * newXPLimit);
                gameResourceModel.SetValue(xpId, newRXP);
            }
        }

        /// <summary>
        /// Same proportional rescale as FixXPBalancingChanges, applied to one character's
        /// relationship points, with the resource ids taken from that character's config instead of
        /// fixed numbers.
        /// </summary>
        public void FixRpBalancingChanges(GameConfig oldGameConfig, GameConfig gameConfig, CharacterConfig character, IGameResourceModel gameResourceModel)
        {
            int rpId = character.relationShipPoints.id;
            int levelId = character.relationShipLevel.id;

            int rp = gameResourceModel.GetCurrentValue(rpId);
            int level = gameResourceModel.GetCurrentValue(levelId);

            int oldRPLimit = GameConfigHelper.GetRelationshipPointsForLevel(oldGameConfig, character, level);
            int newRPLimit = GameConfigHelper.GetRelationshipPointsForLevel(gameConfig, character, level);
            if (oldRPLimit != newRPLimit)
            {
                float percentage = ((float)rp) / oldRPLimit;
                int newRXP = (int)(percentage * newRPLimit);
                gameResourceModel.SetValue(rpId, newRXP);
            }
        }

        private void FixQuestEventPercentageForTheNewEnergySystem(GlobalModel globalModel)
        {
            var questVos = globalModel.questsModel.AllQuestVos;
            // Only Active quests that already spent energy are rewritten; an Active quest with
            // spentEnergy 0 keeps its saved state.
            var activeQuests = questVos.FindAll(x => x.state.type == QuestStateEnum.Active && x.spentEnergy > 0); ;
            foreach (var vo in activeQuests)
            {
                var config = questCollectionConfig.GetQuestById(vo.id);
                if (config == null)
                {
                    continue;
                }

                var questModel = new QuestModel();
                questModel.Init(config, vo);
                // When no clue is needed, or no pin carries one (index -1), the quest is only
                // marked as having spent its full energy requirement.
                if (!questModel.NeedToFindClue)
                {
                    vo.spentEnergy = config.energyRequired;
                    continue;
                }

                int pinIndexToFind = questModel.config.GetPinIdWhichHasAClue();
                if (pinIndexToFind == -1)
                {
                    vo.spentEnergy = config.energyRequired;
                    continue;
                }

                // Otherwise the quest is placed one step short of completion: all standard pins
                // but one counted done, spentEnergy one below the requirement, and the clue pin as
                // the current task. Example: 3 pins, clue at index 1 and maxProgress 5 each give
                // completedTasks 2, progress 5, 4, 5.
                int pinCount = questModel.config.NumberOfPins(TaskPinType.Standard);
                var tasksProgress = questModel.vo.tasksProgress.ToList();
                questModel.vo.completedTasks = pinCount - 1;
                vo.spentEnergy = config.energyRequired - 1;
                questModel.vo.taskIndex = pinIndexToFind;
                for (int i = 0; i < pinCount; ++i)
                {
					QuestVO.TaskProgress taskProgress;

                    // Missing progress entries are created up to pinCount; entries beyond pinCount
                    // are kept, because the list is only ever extended.
                    if (i > tasksProgress.Count - 1)
                    {
						taskProgress = new QuestVO.TaskProgress(i);
                        tasksProgress.Add(taskProgress);
                    }
                    else
                    {
                        taskProgress = tasksProgress[i];
                    }

                    int maxProgress = tasksProgress[i].maxProgress;
                    if (i == pinIndexToFind)
                    {
						tasksProgress[i].currentProgress = maxProgress - 1;
                    }
                    else
                    {
                        tasksProgress[i].currentProgress = maxProgress;
                    }
                }
                // The edited list is written back as a new array, so the vo carries the extended
                // progress.
                questModel.vo.tasksProgress = tasksProgress.ToArray();

            }

            // Second pass: every Finished quest with a known config gets spentEnergy equal to
            // energyRequired, whatever value was saved.
            var finishedQuests = questVos.FindAll(x => x.state.type == QuestStateEnum.Finished);

            foreach (var vo in finishedQuests)
            {
                var config = questCollectionConfig.GetQuestById(vo.id);
                if (config == null)
                {
                    continue;
                }

                var questModel = new QuestModel();
                questModel.Init(config, vo);
                vo.spentEnergy = config.energyRequired;
            }
        }
    }
}
