/*
 * Upgrades a saved state from version 1 to version 2 by deserializing it into a GlobalModel,
 * rerunning the quest energy and task progress rewrite when the JSON reports stateVersion 1, and
 * serializing the result stamped with version 2. The rewrite is the same routine as the last step
 * of MigrationTask00, so a state that MigrationTask00 has just stamped with version 1 goes through
 * it a second time here.
 */
using Hollywood.Models;
using FenbeVex.Core.Migration;
using FenbeVex.ResourcesEngine;
using Newtonsoft.Json;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.Utilities;
using FenbeVex.Game.QuestSystem.Utilities;

namespace Assets.FenbeVex.Core.Migration.MigrationTasks
{
	public class MigrationTask01 : IMigrationTask, global::FenbeVex.IoC.Injectable
    {
        [global::FenbeVex.IoC.Inject] private IResourceManager resManager;
		[global::FenbeVex.IoC.Inject] private global::Hollywood.Configs.Config config;
        [global::FenbeVex.IoC.Inject] private IQuestCollectionConfig questCollectionConfig;

        /// <summary>
        /// Must stay 1 so that MigrationManager finds this task at index 1 after sorting.
        /// </summary>
        public int OldVersion
        {
            get
            {
                return 1;
            }
        }

        public string Migrate(string oldState)
        {
            GlobalModel userModel = JsonConvert.DeserializeObject<GlobalModel>(oldState); ;

            // This check reads the version field inside the JSON, not the index MigrationManager
            // used; a state whose field holds any other value is only restamped to 2.
            if (userModel != null  && userModel.stateVersion == 1)
            {
                FixQuestEventPercentageForTheNewEnergySystem(userModel);
            }

            userModel.stateVersion = 2;
            return JsonConvert.SerializeObject(userModel);
        }

        private void FixQuestEventPercentageForTheNewEnergySystem(GlobalModel globalModel)
        {
            var questVos = globalModel.questsModel.AllQuestVos;
            // Only Active quests with spentEnergy above 0 are rewritten in this first pass.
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
                // No clue required, or no pin carrying a clue (-1): the quest just gets its full
                // energyRequired.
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

                // Set the quest one step short of finishing: pinCount minus 1 tasks done, one
                // energy short, and the current task on the clue pin. Example: 4 pins, clue pin 2
                // and maxProgress 3 each give progress 3, 3, 2, 3.
                int pinCount = questModel.config.NumberOfPins(TaskPinType.Standard);
                var tasksProgress = questModel.vo.tasksProgress.ToList();
                questModel.vo.completedTasks = pinCount - 1;
                vo.spentEnergy = config.energyRequired - 1;
                questModel.vo.taskIndex = pinIndexToFind;
                for (int i = 0; i < pinCount; ++i)
                {
                    QuestVO.TaskProgress taskProgress;

                    // Progress entries are appended until there is one per standard pin; extra
                    // existing entries are never removed.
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
                questModel.vo.tasksProgress = tasksProgress.ToArray();

            }

            // Every Finished quest with a known config gets spentEnergy equal to energyRequired.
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
