using FenbeVex.CheckpointSystem;
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.DialogEngine.Scripts;
using FenbeVex.Game.Characters;
using FenbeVex.Game.Controller.Commands.Quests;
using FenbeVex.Game.Events;
using FenbeVex.Game.PlayerImageSystem.Models;
using FenbeVex.Game.QuestSystem.Utilities;
using FenbeVex.IoC;
using FenbeVex.LocationSystem;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.UserSystem;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FenbeVex.QuestEngine.Utilities
{
    using FenbeVex.Utilities;

    public class QuestLock
    {
        public string message;
        public string levelText;
        public Sprite icon;
        public LocationSystemUtils.LocationRequirements.RequirementType requirementType;
        public CharacterConfig character;
    }

    public static class QuestModelExtensions
    {
        public static void Accept(this QuestModel quest, IList<GameResource> userSelectedOptions = null)
        {
            var commandExecutor = InjectableExtensions.Resolve<ICommandExecutor>();
            commandExecutor.Execute(new AcceptQuestCommand(quest, userSelectedOptions));
        }

        public static void Finish(this QuestModel quest, List<GameResource> userSelectedOptions = null, bool clueFound = false)
        {
            var commandExecutor = InjectableExtensions.Resolve<ICommandExecutor>();
            commandExecutor.Execute(new FinishQuestCommand(quest, userSelectedOptions, clueFound));
        }

        public static void Collect(this QuestModel quest, IList<GameResource> pendingResources = null, bool debugForceCompletion = false, bool debugSkipQuestUpdating = false, bool dispatchEvent = true)
        {
            var commandExecutor = InjectableExtensions.Resolve<ICommandExecutor>();
            commandExecutor.Execute(new CollectQuestCommand(quest, pendingResources, debugForceCompletion, debugSkipQuestUpdating, dispatchEvent));
        }
        
        public static void CollectWithoutDropItem(this QuestModel quest, IList<GameResource> pendingResources = null, bool debugForceCompletion = false, bool debugSkipQuestUpdating = false, bool dispatchEvent = true)
        {
            var commandExecutor = InjectableExtensions.Resolve<ICommandExecutor>();
            commandExecutor.Execute(new CollectQuestWithoutDropItemCommand(quest, pendingResources, debugForceCompletion, debugSkipQuestUpdating, dispatchEvent));
        }

        public static void EndQuestEvent(this QuestModel quest)
        {
            var commandExecutor = InjectableExtensions.Resolve<ICommandExecutor>();
            commandExecutor.Execute(new EndQuestEventCommand(quest));
        }

        public static void ResetQuestEvent(this QuestModel quest)
        {
            var commandExecutor = InjectableExtensions.Resolve<ICommandExecutor>();
            commandExecutor.Execute(new ResetQuestEventCommand(quest));
        }

        public static void SkipQuestTimer(this QuestModel quest)
        {
            var commandExecutor = InjectableExtensions.Resolve<ICommandExecutor>();
            commandExecutor.Execute(new SkipQuestTimerCommand(quest));
        }

        public static void Activate(this QuestModel quest, QuestConditionGameResource questCondition = null, IList<GameResource> pendingGameResources = null, string characterAttachedId = null)
        {
            var commandExecutor = InjectableExtensions.Resolve<ICommandExecutor>();
            commandExecutor.Execute(new ActivateQuestCommand(quest, questCondition, pendingGameResources, characterAttachedId));
        }

        public static void SkipQuestTimeLeft(this QuestModel quest, ITimeProvider timeProvider)
        {
            if (quest.State == QuestStateEnum.Accepted)
            {
                quest.vo.state.timeStamp = timeProvider.Timestamp - quest.config.waitTime;
                quest.NewQuest = true;
                quest.DispatchEvent();
                quest.DispatchOnSkipQuestTimeLeft();
            }
            else if (quest.State == QuestStateEnum.Active)
            {
                throw new Exception("don't skip time for state Active -> cheater ?");
            }
            else if (quest.State == QuestStateEnum.Failed && !quest.config.localCooldown.active)
            {
                quest.vo.state.timeStamp = timeProvider.Timestamp - quest.config.failedWaitTime;
                quest.DispatchOnSkipQuestTimeLeft();
            }
            else if (quest.State == QuestStateEnum.Failed || quest.State == QuestStateEnum.Collected)
            {
                if (quest.config.localCooldown != null && quest.config.localCooldown.active)
                {
                    quest.vo.state.timeStamp = timeProvider.Timestamp - quest.config.localCooldown.cooldownSec;
                    quest.DispatchOnSkipQuestTimeLeft();
                }
                else
                {
                    throw new Exception("state " + quest.State + " is not supported to travel the time");
                }
            }
            else
            {
                throw new Exception("state " + quest.State + " is not supported to travel the time");
            }
        }

        public static int GetQuestCompletionLevel(this QuestModel quest, GameConfig gameConfig)
        {
            var needSpent = quest.config.energyRequired;
            var hasSpent = quest.vo.spentEnergy;
            int level = 0;
            if (hasSpent == needSpent)
            {
                level = 2;
            }
            else if (hasSpent >= (needSpent * gameConfig.questCompletionBaseLevel))
            {
                level = 1;
            }

            return level;
        }

        public static bool IsQuestComplete(this QuestModel quest, ICheckpointModel checkpointModel, IResourceUtils resUtils, GameConfig gameConfig)
        {
            if (quest.config.goalType == QuestGoalType.Pins)
            {
                return quest.config.energyRequired == 0 || quest.GetQuestCompletionLevel(gameConfig) >= 1 || quest.HasClueAndRewarded;
            }
            else if (quest.config.goalType == QuestGoalType.FurnitureItemPurchase)
            {
                var playerImageModel = InjectableExtensions.Resolve<PlayerImageModel>();
                return playerImageModel.ContainsItem(quest.config.itemToPurchase);
            }
            else if (quest.config.goalType == QuestGoalType.ClickUI)
            {
                checkpointModel.Get("QuestUIItemClicked_" + quest.config.uiItemTag, out var checkpoint);
                return checkpoint != null && checkpoint.value == 1;
            }
            else if (quest.config.goalType == QuestGoalType.AcquireResources)
            {
                if (quest.config.goalTransaction != null)
                {
                    return
                        !quest.config.goalTransaction.Contains(x =>
                        {
                            var currentGoldVal = resUtils.GetValue(x.resource, false);
                            return currentGoldVal < x.Value;
                        });
                }

                throw new Exception("Goal type is set to Acquire resources but target resources are not set " +
                                    quest.config.name);
            }

            throw new Exception("Goal can not be processed");
        }

        public static bool IsTappable(this QuestModel quest)
        {
            return quest.config.type == QuestTypeEnum.Tappable;
        }

        public static bool IsGrind(this QuestModel quest)
        {
            return quest.config.type == QuestTypeEnum.Grind;
        }

        public static bool IsStory(this QuestModel quest)
        {
            return quest.config.type == QuestTypeEnum.Story;
        }

        public static void DispatchEvent(this QuestModel quest)
        {
            new QuestModelEvent { quest = quest }.Dispatch();
        }

        public static void DispatchOnSkipQuestTimeLeft(this QuestModel quest)
        {
            new TimerEvent().Dispatch();
        }

        public static bool CharacterAvailable(this QuestModel quest, UserDataModel userModel)
        {
            if (quest.config.affiliatedCharacter != null)
            {
                string charVoId = quest.config.affiliatedCharacter.id;
                var charState = userModel.GetCharacterState(charVoId);
                var charIsAvailable = charState != null && charState.state == CharacterState.Unlocked;
                return charIsAvailable;
            }

            return true;
        }

        public static string GetUnavailableLocation(this QuestModel quest, LocationModel locationModel)
        {
            var alreadyVisibleLocations = quest.config.GetQuestSceneObjects().Select(x => x.location);

            foreach (var loc in alreadyVisibleLocations)
            {
                var locationState = locationModel.GetLocationState(loc);
                if (locationState == null
                    || locationState.state != LocationState.Unlocked)
                {
                    return loc.sceneName;
                }
            }

            return null;
        }

        public static LocationConfig GetQuestStateLocation(this QuestModel quest, QuestStateEnum state)
        {
            LocationConfig questLocation = null;

            if(state == QuestStateEnum.Finished || state == QuestStateEnum.Active)
            {
                var arrivalConversation = quest.GetArrivalConversation();
                if(arrivalConversation != null)
                {
                    questLocation = GetLocationState(arrivalConversation);
                }
            }
            else if (state == QuestStateEnum.Available)
            {
                questLocation = quest.config.GetQuestStateLocation(QuestStateEnum.Available);
            }

            if (questLocation == null)
            {
                questLocation = quest.config.GetQuestStateLocation(QuestStateEnum.Accepted);
            }
            return questLocation;
        }

        static LocationConfig GetLocationState(Conversation conversation)
        {

            if (conversation != null)
            {
                var cnv = conversation.dialogs.FindAll(x => x.locationTransition != null);
                if (cnv.Count > 0)
                {
                    var locTransConfig = cnv.Last().locationTransition;
                    return locTransConfig.location;
                }
            }
            return null;
        }

        public static Conversation GetConversation(this QuestModel quest, ICheckpointModel checkpoints, IResourceUtils resUtils, GameConfig gameConfig)
        {
            Conversation conversation = null;

            switch (quest.State)
            {
                case QuestStateEnum.Available:
                    conversation = quest.GetCallToActionConversation();
                    break;
                case QuestStateEnum.Accepted:
                    conversation = quest.GetArrivalConversation();
                    break;
                case QuestStateEnum.Finished:
                    conversation = quest.GetEndEventConversation(checkpoints, resUtils, gameConfig);
                    break;
            }

            return conversation;
        }

        public static Conversation GetArrivalConversation(this QuestModel quest)
        {
            QuestConversations convs = null;
            if (quest.config.GetConversations().Length > 0)
            {
                var conv = quest.config.GetConversations()[quest.vo.dialogIndex];
                convs = conv;
            }

            if (convs != null && convs.arrival != null)
            {
                return convs.arrival;
            }
            return null;
        }

        public static Conversation GetEndEventConversation(this QuestModel quest, ICheckpointModel checkpoints, IResourceUtils resUtils, GameConfig gameConfig)
        {
            Conversation conversation = null;

            var conv = quest.config.GetConversations().Length <= 0 ? null : quest.config.GetConversations()[quest.vo.dialogIndex];

            if (conv != null)
            {
                if (quest.IsQuestComplete(checkpoints, resUtils, gameConfig))
                {
                    if (quest.SpentRelationshipToComplete)
                    {
                        conversation = conv.endEventSpentRelationship ?? conv.endEventComplete;
                    }
                    else
                    {
                        conversation = conv.endEventComplete;
                    }
                }
                else
                {
                    conversation = conv.endEventFailed;
                }
            }

            return conversation;
        }

        public static Conversation GetCallToActionConversation(this QuestModel quest)
        {
            QuestConversations convs = null;

            if (quest.config.GetConversations().Length > 0)
            {
                var conv = quest.config.GetConversations()[quest.vo.dialogIndex];
                convs = conv;
            }

            if (convs != null && convs.callToAction != null)
            {
                return convs.callToAction;
            }

            return null;
        }

        public static CharacterConfig GetAttachedCharacter(this QuestModel quest, ICharacterCollectionConfig allCharacters)
        {
            return quest.config.relationshipCharacter ??
                   allCharacters.characters.Find(x => x.id == quest.vo.characterAttachedId)
                   ;
        }

        public static QuestCharacter GetQuestCharacter(this QuestModel quest, DialogEngine.Scripts.Nodes.Dialog rootDialog, ICheckpointModel checkpoints, IResourceUtils resUtils, GameConfig gameConfig)
        {
            QuestCharacter questCharacter = null;
            var conversation = quest.GetConversation(checkpoints, resUtils, gameConfig);

            if (conversation != null)
            {
                var questSceneObject = quest.config.GetQuestStateSceneObject(quest.State);
                if (questSceneObject != null)
                {
                    foreach (var qChar in questSceneObject.questCharacters)
                    {
                        if (qChar.character == rootDialog.character)
                        {
                            questCharacter = qChar;
                            break;
                        }
                    }
                }
            }

            return questCharacter;
        }

        public static bool CharactersPresentInSceneAfterTransition(this QuestModel quest, IList<QuestCharacter> questCharacters, string curSceneName)
        {
            var char_shown_after_transition =
                questCharacters.Contains(x => x.LocationTransition != null && x.LocationTransition.location.SceneName == curSceneName);

            return char_shown_after_transition;
        }

        public static QuestSceneObjects[] GetQuestSceneObjects(this QuestModel quest, bool filterBySceneName, string curSceneName)
        {
            var sceneObjsArr = quest.config.GetQuestSceneObjects().ToArray();
            var sceneObjects = sceneObjsArr.FindAll(sceneObject =>
                                            {
                                                bool res;
                                                if (!filterBySceneName)
                                                {
                                                    res = quest.State == sceneObject.state
                                                          || quest.State == QuestStateEnum.Active
                                                          || quest.config.type == QuestTypeEnum.Repeatable;
                                                }
                                                else if (sceneObject.location != null)
                                                {
                                                    bool same_location = false;
                                                    var questLocation = quest.GetQuestStateLocation(quest.State);

                                                    if (questLocation != null)
                                                        same_location = curSceneName == questLocation.SceneName;

                                                    var char_shown_after_transition = quest.CharactersPresentInSceneAfterTransition(sceneObject.questCharacters, curSceneName);
                                                    res = same_location || (quest.State == QuestStateEnum.Active && char_shown_after_transition);
                                                    if (res)
                                                    {
                                                        res = quest.State == sceneObject.state
                                                            || quest.State == QuestStateEnum.Active
                                                            || quest.config.type == QuestTypeEnum.Repeatable;

                                                        res = res ||
                                                              (quest.State == QuestStateEnum.Finished &&
                                                               sceneObject.state == QuestStateEnum.Accepted);
                                                    }
                                                }
                                                else
                                                {
                                                    res = false;
                                                }


                                                return res;
                                            });

            return sceneObjects.ToArray();
        }

        public static bool IsQuestInfronOfHouse(this QuestModel quest, LocationConfig location, HouseConfig house)
        {
            if (quest == null) return false;
            var sceneObj = quest.config.GetQuestSceneObjects().Find(x =>
            {
                return x.location == location && x.inFrontOfHouse == house && x.state == QuestStateEnum.Accepted;
            });

            return sceneObj != null;
        }


        public static bool IsInFinishedScene(this QuestModel quest, string curSceneName)
        {
            bool same_location = false;
            var questLocation = quest.GetQuestStateLocation(quest.State);
            if (questLocation != null)
                same_location = curSceneName == questLocation.SceneName;

            return same_location;
        }
    }
}
