/*
 * Builds the on-screen visuals for one quest from an ObjectsToBeSpawnedModel and registers them
 * with the global quest view model. Each character is spawned or reused through
 * QuestVisualModel.AddSceneObject, then placed, rotated and, for friends, given a numbered co-op
 * idle animation. A dialog button is added hidden when one is described, followed by all task
 * pins. Pins must exist before SetTaskPins runs, because that step attaches quest data and the
 * click handler to every pin already in the model. A pin click runs an ExecuteQuestTaskCommand
 * unless the quest event is already completed.
 */
using FenbeVex.Controller;
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.Characters;
using FenbeVex.IoC;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.QuestEngine.UI;
using UnityEngine;

namespace FenbeVex.Game.QuestSystem {
    public class QuestVisualUtility2 : Injectable, IQuestVisualUtility {
        /// <summary>
        /// Source of the character cache passed to AddSceneObject and the registry that the
        /// finished QuestVisualModel is added to.
        /// </summary>
        [Inject] private GlobalViewModel viewModel;
        /// <summary>
        /// Runs the task commands raised by pin clicks.
        /// </summary>
        [Inject] private ICommandExecutor commandExecutor;

        /// <summary>
        /// Prefix for friend idle animations; the friend's 1-based order number is appended to it.
        /// </summary>
        private const string COOP_FRIENDS_ANIM_NAME = "PlayerF_Anim_CoOpIdle0";

        public QuestVisualUtility2() {
        }

        public QuestVisualModel SpawnObjects(ObjectsToBeSpawnedModel model, Transform questsObjectsTranform, Transform taskPinTransform) {
            // The visual model must be injected before any Add call, since those calls use its
            // injected managers and localization.
            var result = new QuestVisualModel(model.quest);
            result.Inject();

            var quest = model.quest;

            int friendsCount = 0;

            foreach (var tuple in model.characters) {
                var character    = tuple.v1;
                var qCharacter    = tuple.v2;

                // A null result (nothing spawned) is skipped.
                var characterGO =
                    result.AddSceneObject(character, quest, viewModel.quests.cachedCharacters, questsObjectsTranform);
                if (characterGO == null) {
                    continue;
                }

                var characterAnimView = characterGO.GetComponentInChildren<CharacterAnimationView>();

                // Positioning happens after the animation view lookup but before rotation, so the
                // rotation is applied to the animation child, not the root.
                characterGO.SetPositionAndScale(qCharacter, questsObjectsTranform);

                if (characterAnimView != null) {
                    characterAnimView.transform.rotation = qCharacter.rot;
                    // Only friends that have an animation view are counted, so the numbering skips
                    // friends without one. For example, the first counted friend plays
                    // PlayerF_Anim_CoOpIdle01 and the second plays PlayerF_Anim_CoOpIdle02.
                    if (character.character.isFriend) {
                        friendsCount++;
                        characterAnimView.PlayAnimation($"{COOP_FRIENDS_ANIM_NAME}{friendsCount}");
                    }
                }
            }

            if (model.dialogButton != null) {
                var questCharacter = model.dialogButton.v3;
                var dialogButtonGameObjectView = result.AddDialogButton(questCharacter, questsObjectsTranform);
                // The tuple's v2 is used as a world position and v3 as the character that owns the
                // dialog.
                dialogButtonGameObjectView.transform.position = model.dialogButton.v2;
                // The button is created inactive; nothing in this method shows it.
                dialogButtonGameObjectView.gameObject.SetActive(false);
            }

            foreach (var pin in model.taskPins) {
                result.AddTaskPin(pin.pinPosX, pin.pinPosY, pin.taskName, pin.direction, pin.type, pin.discoveryItem, taskPinTransform, pin.clickAmount);
            }

            SetTaskPins(result, quest);
            // Registration comes last, so the quest registry only ever receives a fully built
            // model.
            viewModel.quests.AddQuestView(model.quest, result);

            return result;
        }

        private void SetTaskPins(QuestVisualModel questVisualModel, QuestModel quest) {
            for (int i = 0; i < questVisualModel.taskPins.Count; i++) {
                var taskPin = questVisualModel.taskPins[i];
                // Pins are mapped onto tasks by index modulo the task count. For example, five
                // pins over three tasks get task ids 0, 1, 2, 0, 1. This requires tasksProgress to
                // be non-empty whenever any pin exists.
                taskPin.SetData(quest, i % quest.vo.tasksProgress.Length, TaskPinButtonOnClickHandler);
            }
        }

        private void TaskPinButtonOnClickHandler(TaskPinButtonParameters pars) {
            // Clicks are ignored once the quest event is completed, so no task command is queued.
            if(!pars.quest.IsQuestEventCompleted) {
                var executeQuestTaskCommand = new ExecuteQuestTaskCommand(pars.quest, pars.taskId, pars.spawnPosition, pars.taskPinType, pars.discoveryItem);
                commandExecutor.Execute(executeQuestTaskCommand);
            }
        }
    }
}
