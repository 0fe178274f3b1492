
/*
 * Refreshes which quests are on offer. Execute first fails every Accepted or Active grind quest
 * whose character is no longer available. For each one it applies an energy transaction of the
 * quest's tap count, announces the removal, dispatches the quest event and zeroes the taps. It
 * then has the quest utilities update story, repeatable or tappable quests, depending on the type
 * given. The second CommandResult argument is true when either step changed anything.
 */
using FenbeVex.Configs;
using FenbeVex.Enums;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.QuestEngine.Models;
using FenbeVex.UserSystem;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.UserResourceEngine.Configs;
using UnityEngine;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities.RandomGenerators;
using FenbeVex.Utilities;

namespace FenbeVex.Controllers.Commands.Quests
{
    public class UpdateQuestAvailabilityCommand : BaseQuestCommand
    {
        [FenbeVex.IoC.Inject]
        private UserDataModel userModel;

        [FenbeVex.IoC.Inject]
        private IQuestsModel questsModel;

        [FenbeVex.IoC.Inject]
        private IResourceUtils resUtils;

        [FenbeVex.IoC.Inject]
        private IQuestUtilities questUtils;

        [FenbeVex.IoC.Inject]
        private IRandomGenerator random;

        [FenbeVex.IoC.Inject]
        private IGameResourceCollection gameResources;

        [FenbeVex.IoC.Inject]
        private ITimeProvider timeProvider;

        /// <summary>
        /// Picks which quest kind is refreshed after the grind pass; Grind and other types get only
        /// the grind pass.
        /// </summary>
        QuestTypeEnum type;
        public UpdateQuestAvailabilityCommand(QuestTypeEnum type)
        {
            this.type = type;
        }

        public override CommandResult Execute()
        {
            bool dispatchUpdated = false;

            //find all grindQuests that were open and now are not fulfilling requirements
            //anymore (like the characters are not here anymore)
            var model = questsModel.grindQuestModel;
            // Grind quests are checked whatever type was passed in.
            var matchingQuests = model.Quests.FindAll(x => x.State == QuestStateEnum.Active || x.State == QuestStateEnum.Accepted);

            foreach(var quest in matchingQuests)
            {
                var available = quest.CharacterAvailable(userModel);
                if (!available)
                {
                    quest.SetState(QuestStateEnum.Failed, timeProvider);

                    // Built from the tap count before taps are zeroed below, so a quest with 5
                    // taps gives an energy transaction of 5.
                    GameResourceTransaction resourcesRemoved = QuestLogicExtensions.ToTransaction(GameResourceEnum.Energy, gameResources, quest.vo.taps);

                    resUtils.ApplyTransactions(new TransactionBatch() { transaction = new GameResourceTransaction[1] { resourcesRemoved }, type = TransactionBatchType.InGame });

                    // DispatchQuestRemoved receives the tap count before it is reset, so zeroing
                    // the taps must stay after these calls.
                    model.DispatchQuestRemoved(quest, quest.vo.taps);
                    DispatchEvent(quest);

                    quest.vo.taps = 0;
                    dispatchUpdated = true;
                }
            }

            if(type == QuestTypeEnum.Story)
            {
                // The refresh call runs even when the first loop has already changed anything,
                // so the story quest is updated on this run.
                dispatchUpdated |= questUtils.UpdateAvailableStoryQuest();
            }
            else if(type == QuestTypeEnum.Repeatable)
            {
                dispatchUpdated |= questUtils.UpdateAvailableRepeatableQuests();
            }
            else if (type == QuestTypeEnum.Tappable)
            {
                // Only the tappable refresh uses the injected random generator.
                dispatchUpdated |= questUtils.UpdateAvailableTappableQuests(random);
            }

            return new CommandResult(true, dispatchUpdated);
        }

    } // END CLASS
} // END NAMESPACE
