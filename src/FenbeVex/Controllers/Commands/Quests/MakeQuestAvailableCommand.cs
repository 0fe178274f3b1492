/*
 * Makes a quest config available to the player. Execute reuses or creates the quest in the
 * supplied quest model, sets up its tasks, flags it as new and picks a state: auto-accept quests
 * in Available or None state go straight to Accepted, as do Repeatable and Tappable quests; Grind
 * and all other types become Available. An accepted quest is then tracked, event triggers are
 * checked and the quest event is dispatched. ExecutionErrors gathers every reason to refuse, such
 * as a story delay, duplicates, an active state, a cooldown, gender, the grind cap or missing
 * resources.
 */
using FenbeVex.Configs;
using FenbeVex.Enums;
using FenbeVex.Utilities;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.UserSystem;
using System.Collections.Generic;
using FenbeVex.CheckpointSystem;

namespace FenbeVex.Controllers.Commands.Quests
{
    public class MakeQuestAvailableCommand : BaseQuestCommand
    {
        [Inject]
        protected UserDataModel               user;
        [Inject]
        protected IGameResourceModel          gameResources;
        [Inject]
        protected IQuestsModel                questsModel;
        [Inject]
        protected IQuestCollectionConfig      questCollection;
        [Inject]
        protected IQuestUtilities             questUtils;
        [Inject]
        protected IResourceUtils              resourceUtils;
        [Inject]
        protected ICheckpointModel            checkpoints;
        [Inject]
        protected ITimeProvider               timeProvider;
        [Inject]
        protected ITrackingUtilities          trackUtils;
        [Inject]
        protected GameConfig                  gameConfig;

        protected QuestConfig questConfig;
        /// <summary>
        /// Model the quest is looked up in and added to, supplied by the caller and separate from
        /// the injected questsModel that supplies story and grind data.
        /// </summary>
        protected IAbstractQuestsModel quests;
        /// <summary>
        /// When true, a Grind quest may be made available even after the number of open grind
        /// quests has reached activeGrindQuestsMaxAmount.
        /// </summary>
        protected bool ignoreGrindQuestLimit;

        /// <summary>
        /// When true, only the story delay check in ExecutionErrors is skipped; every other check
        /// still runs.
        /// </summary>
        protected bool debugMode;
        private string[] friendCharacterIds;

        public MakeQuestAvailableCommand(  QuestConfig questConfig, IAbstractQuestsModel quests, bool ignoreGrindQuestLimit = false, bool debugMode = false, string[] friendCharacterIds = null )
        {
            this.quests      = quests;
            this.questConfig = questConfig;
            this.debugMode   = debugMode;
            this.ignoreGrindQuestLimit = ignoreGrindQuestLimit;
            this.friendCharacterIds = friendCharacterIds;
        }

        public override CommandResult Execute()
        {
            // GetQuest gives null for a quest never added, so a value object holding only the
            // config id is created, the model is initialised from both and then registered.
            QuestModel quest = quests.GetQuest(questConfig);
            if (quest == null)
            {
                QuestVO questVo = new QuestVO();
                questVo.id      = questConfig.id;
                quest           = new QuestModel();
                quest.Init(questConfig, questVo);

                questUtils.InitTasks(quest);
                quests.AddNewQuest(quest, questVo);
            }
            else
            {
                questUtils.InitTasks(quest);
            }

            quest.vo.newQuest = true;

            if (questConfig.isCoop)
            {
                quest.vo.friendCharacterIds = friendCharacterIds;
            }

            // The state before any change is kept so TrackAccept can tell a first accept from a
            // re-accept of a Failed or Collected quest.
            var currentState = quest.State;
            // make available
            if ((quest.State == QuestStateEnum.Available || quest.State == QuestStateEnum.None) && quest.config.autoAcceptQuest)
            {
                // Auto-accept applies only from Available or None; an auto-accept quest that is
                // Failed or Collected falls through to the type-based choice below.
                quest.SetState(QuestStateEnum.Accepted, timeProvider);
            }
            else
            {
                if (quest.config.type == QuestTypeEnum.Repeatable)
                {
                    quest.SetState(QuestStateEnum.Accepted, timeProvider);
                }
                else if (quest.config.type == QuestTypeEnum.Tappable)
                {
                    quest.SetState(QuestStateEnum.Accepted, timeProvider);
                }
                else if (quest.config.type == QuestTypeEnum.Grind)
                {
                    quest.SetState(QuestStateEnum.Available, timeProvider);
                    // The for-money flag is cleared for the grind quest's relationship character,
                    // so relationshipCharacter must not be null on a Grind config.
                    questsModel.grindQuestModel.SetCharacterGrindQuestForMoney(quest.config.relationshipCharacter.id, false);
                }
                else
                {
                    quest.SetState(QuestStateEnum.Available, timeProvider);
                }
            }

            if (quest.State == QuestStateEnum.Accepted)
            {
                TrackAccept(quest, currentState);
            }

            //If we have activated the quest, probably an event is needed
            questUtils.CheckAndRunEventTriggers();

            DispatchEvent(quest);
            return new CommandResult(true, true);
        }

        private void TrackAccept(QuestModel quest, QuestStateEnum currentState)
        {
            // Example: a Repeatable quest that was Collected and is accepted again is reported as
            // a re-accept, while one coming from None or Available counts as a first accept.
            if (currentState != QuestStateEnum.Failed && currentState != QuestStateEnum.Collected)
            {
                trackUtils.QuestAccept(quest.config.name, questUtils.CurrentStoryQuestName, quest.IsTappable());
            }
            else
            {
                trackUtils.QuestReAccept(quest.config.name, questUtils.CurrentStoryQuestName, quest.IsTappable());
            }
        }

        /// <summary>
        /// Every check adds to one list instead of stopping at the first failure, so the caller
        /// receives all reasons at once.
        /// </summary>
        public override CommandError[] ExecutionErrors
        {
            get
            {
                var errors = new List<CommandError>();

                if (!debugMode)
                {
                    if (questConfig.type == QuestTypeEnum.Story)
                    {
                        var completedQuests = questsModel.StoryQuestModel.Quests.FindAll(x=>x.IsQuestComplete(checkpoints, resourceUtils, gameConfig));
                        // Max here yields the quest with the latest timestamp, whose vo is read
                        // below, not the number itself; the null check covers the case of no
                        // completed quest.
                        var lastCompletedQuest = completedQuests.Max(x => x.vo.state.timeStamp);

                        if (questConfig.delayTime > 0 && lastCompletedQuest != null)
                        {
                            int delayStarted = timeProvider.Timestamp;
                            int lastQuestCompleted = lastCompletedQuest.vo.state.timeStamp;
                            int delay = questConfig.delayTime;
                            int currentDelay = delay + lastQuestCompleted;
                            // A negative delayLeft means the wait is not over. Example: completed
                            // at 1000 with delay 300 and now 1200 gives 1200 - 1300 = -100, so an
                            // error is added; from 1300 on the check passes.
                            int delayLeft = delayStarted - currentDelay;
                            if (delayLeft < 0)
                            {
                                var errorMessage = "Story quest " + questConfig.name + " can not be started because the delay time: "
                                    + delayLeft;
                                errors.Add(new QuestError(questConfig, QuestStateEnum.None, errorMessage));
                            }
                        }
                    }
                }
                    
                //Check quest doesn't already exist
                var existingQuest = quests.GetQuest(questConfig);
                if (existingQuest != null)
                {
                    if (questConfig.type  == QuestTypeEnum.NewFeature ||
                        questConfig.type == QuestTypeEnum.Story)
                    {
                        var error = string.Format("{0} Quest {1} already present in model", questConfig.type, questConfig.name);
                        errors.Add( new QuestError( questConfig, QuestStateEnum.None, error) );
                    }
                    var questAvailable = existingQuest.State == QuestStateEnum.Collected 
                        || existingQuest.State == QuestStateEnum.Failed;
                    bool questActive = existingQuest.State == QuestStateEnum.Accepted || existingQuest.State == QuestStateEnum.Active
                        || existingQuest.State == QuestStateEnum.Available;

                    //repeatable quests will skip this error if they can be available again
                    bool questIsRepeatable = (questConfig.type == QuestTypeEnum.Grind || questConfig.type == QuestTypeEnum.Repeatable);

                    if (existingQuest.State != QuestStateEnum.None)
                    {
                        // && binds tighter than ||, so this errors for any Accepted, Active or
                        // Available quest, and for a Grind or Repeatable quest in any state other
                        // than Collected or Failed; a Collected Repeatable quest passes.
                        if (questIsRepeatable && !questAvailable || questActive)
                        {
                            var error = string.Format("{0} Quest {1} is already in {2} state", questConfig.type, questConfig.name, existingQuest.State);
                            errors.Add(new QuestError(questConfig, existingQuest.State, error));
                        }
                    }

                    if (existingQuest.SecondsLeft(timeProvider) != 0)
                    {
                        var error = string.Format("{0} Quest {1} cooldown is not yet over", questConfig.type, questConfig.name);
                        errors.Add(new QuestError(questConfig, existingQuest.State, error));
                    }
                }

                //check we can only make available quests of the players sex
                if (questConfig.isGenderSpecific && questConfig.questGender != user.RomanticInterest)
                {
					// The check compares the quest gender with the player's RomanticInterest, not
					// with a gender of the player.
					var error = string.Format("Quest {0} is only available for {1} gender", questConfig.name, questConfig.questGender);
                    errors.Add( new QuestError( questConfig, QuestStateEnum.None, error) );
                }

                //Check no more than the maximum amount of grindQuests are active at a time.
                if ( questConfig.type == QuestTypeEnum.Grind 
                    && !ignoreGrindQuestLimit )
                {
                    // Only grind quests whose IsOpen is true count: with a max of 3, three open
                    // ones refuse the new quest and two let it through.
                    var grindQuestList = questsModel.grindQuestModel.CurrentQuests.FindAll(x => x.IsOpen);
                    var grindQuestMax = questsModel.activeGrindQuestsMaxAmount;

                    if (grindQuestList.Count() >= grindQuestMax)
                    {
                        var error = string.Format("{0} Quest {1} cannot become available because there are maximum number of grind quests are open", questConfig.type, questConfig.name);
                        errors.Add(new QuestError(questConfig, QuestStateEnum.None, error));
                    }
                }

                CommandError[] resourceErrors = resourceUtils.GetQuestStateErrors(questConfig, QuestStateEnum.Available, gameResources, questsModel);
                errors = errors.Concat(resourceErrors);

                return errors.ToArray();
            }
        }


    }
}
