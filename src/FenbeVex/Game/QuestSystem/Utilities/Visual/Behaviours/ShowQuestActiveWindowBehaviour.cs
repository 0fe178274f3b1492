/*
 * Starts a quest. Either it shows an activation popup and waits for the player's choice, or, when
 * the quest config turns off the start dialog, it activates the quest at once. ActivateQuest has
 * two paths: it marks the quest viewed and activates it from Accepted, or it hands off to a
 * character-selection popup when attachable characters are involved. If the player declines, or
 * the quest is not Active after activation, DiscardQuestEvent blocks auto-start for the quest and
 * returns pending transactions. It then fades the quest's characters in this scene, requests a
 * load of the quest's scene, or dispatches the callback directly.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.FenbeVex.Game.QuestSystem.Utilities.Visual.Behaviours;
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.Core.Utilities;
using FenbeVex.DialogEngine;
using FenbeVex.DialogEngine.Scripts;
using FenbeVex.Game;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.Characters;
using FenbeVex.IoC;
using FenbeVex.LocationSystem;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.UI;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.Game.QuestSystem.Utilities.Visual.Behaviours
{
    public class ShowQuestActiveWindowBehaviour
    {
        [Inject] private PopUpManager popUpManager;
        [Inject] private GlobalViewModel viewModel;
        [Inject] private IResourceUtils resUtils;
        [Inject] private ICommandExecutor commandExecutor;
        [Inject] private IGameController gameController;
        [Inject] private ConversationManager conversationManager;
        [Inject] private IQuestVisualUtility questVisualUtility;
        [Inject] private DialogVisualUtility dialogVisualUtility;
        [Inject] private DefaultCharacterManager defaultCharacterManager;

        public void ShowQuestActiveWindow(QuestModel quest, System.Action callback)
        {
            // With the start dialog turned off, activation runs with no character selection and no
            // condition price, and the callback is not passed on.
            if (!quest.config.notShowStartEventDialog)
            {
                CoroutineExecutor.StartCoroutine(ShowQuestActiveWindowCoroutine(quest, callback));
            }
            else
            {
                // Pending transactions are taken and reset here, so activation receives whatever
                // was queued up to this moment.
                CoroutineExecutor.StartCoroutine(ActivateQuest(quest, false, null, resUtils.GetAndResetPendingTransactions()));
            }

        }

        private IEnumerator ShowQuestActiveWindowCoroutine(QuestModel quest, System.Action callback)
        {
            // Polls every half second until no popup is shown, so the activation popup never opens
            // on top of another one.
            while (popUpManager.IsAnyPopupActive)
            {
                yield return new WaitForSeconds(0.5f);
            }

            // Set for the whole time the popup flow runs; both branches below reach the reset at
            // the end of the coroutine.
            viewModel.ActivateQuestWindowActive = true;
            IQuestActivatePopup questActivateView = popUpManager.Show<IQuestActivatePopup>();
            questActivateView.myQuest = quest;
            // The popup's fields are read only after this wait, so they hold what the player
            // chose.
            yield return new UntilUIWindowActive(questActivateView);
            if (questActivateView.startQuestEvent)
            {
                IEnumerator activateQuest =
                    ActivateQuest(quest, questActivateView.attachableCharacters,
                        questActivateView.questConditionGameResource,
                        resUtils.GetAndResetPendingTransactions());
                // Waits for the nested coroutine, including any character-selection popup, so the
                // state check below sees the result of activation.
                yield return CoroutineExecutor.StartCoroutine(activateQuest).coroutine;
                // ActivateQuest calls Activate only from Accepted, and the selection popup may end
                // without activating, so a non-Active quest here is handled like a refusal.
                if (quest.State != QuestStateEnum.Active)
                {
                    DiscardQuestEvent(quest, callback);
                }
                else
                {
                    viewModel.quests.ActiveQuest = quest;
                    callback.Dispatch();
                }
            }
            else
            {
                DiscardQuestEvent(quest, callback);
            }
            viewModel.ActivateQuestWindowActive = false;
        }

        /// <summary>
        /// Marks the quest as auto-start disabled and undoes the start event. If the arrival
        /// conversation has a transition and the quest's location is the current scene,
        /// CleanUpQuestViews dispatches the callback after its fade. If the location is another
        /// scene, a scene load is requested and the callback is not dispatched here. Without a
        /// transition, the callback fires synchronously at the end.
        /// </summary>
        public void DiscardQuestEvent(QuestModel quest, System.Action callback)
        {
            viewModel.quests.QuestAutoStartDisabled = quest;
            var hasTransition = false;
            Conversation transition = quest.GetArrivalConversation();
            if (transition != null)
            {
                hasTransition = transition.ConversationHasTransition();
                if (hasTransition)
                {
                    LocationConfig currentScenLocationConfig = viewModel.CurrentSceneConfig;
                    LocationConfig questSceneLocationConfig = quest.GetQuestStateLocation(quest.State);
                    // Compares the current scene's location config with the location configured
                    // for the quest's current state.
                    if (currentScenLocationConfig == questSceneLocationConfig)//quest state in this scene.
                    {
                        CoroutineExecutor.StartCoroutine(CleanUpQuestViews(quest, viewModel, callback));
                    }
                    else
                    {
                        // Loads the quest's scene, entering through the door the quest config
                        // gives for that location.
                        LocationConfig doorConfig = quest.config.GetDoorAtAccepted(questSceneLocationConfig);
                        RequestLoadSceneBehaviour behaviour = new RequestLoadSceneBehaviour(questSceneLocationConfig.SceneName, door: doorConfig);
                        behaviour.Inject();
                        behaviour.Execute();
                    }
                }
            }
            // Runs whether or not there was a transition; a true result sends pending transactions
            // back through the conversation manager.
            bool isTherePendingTransactions = quest.ShowDialogResources();
            if (isTherePendingTransactions)
            {
                conversationManager.GiveBackPendingTransactions();
            }

            if (!hasTransition)
            {
                callback.Dispatch();
            }
        }

        /// <summary>
        /// Collects the characters listed for the first scene-object entry matching the given
        /// state; returns an empty array when no entry matches.
        /// </summary>
        private CharacterConfig[] GetAllQuestCharacters(QuestModel quest, QuestStateEnum state)
        {
            List<CharacterConfig> temp = new List<CharacterConfig>();

            QuestSceneObjects stateCharacters =
                quest.config.GetQuestSceneObjects().Find(x => x.state == state);
            if (stateCharacters == null)
            {
                return temp.ToArray();
            }
            foreach (var questCharacter in stateCharacters.questCharacters)
            {
                temp.Add(questCharacter.character);
            }

            return temp.ToArray();
        }

        /// <summary>
        /// Fades the player view and the quest's characters, waits, removes the quest's view,
        /// dispatches the callback, then calls the player-view fade again with its first two
        /// arguments swapped.
        /// </summary>
        private IEnumerator CleanUpQuestViews(QuestModel quest, GlobalViewModel viewModel, System.Action callback)
        {
            var playerCharacterView = defaultCharacterManager.DefaultCharacterView;

            dialogVisualUtility.FadeCharacterView(1f, 0, 1, playerCharacterView);

            // Always uses the characters of the Accepted state, whatever state the quest is in
            // now; characters missing from the cache are skipped.
            CharacterConfig[] allCharacters = GetAllQuestCharacters(quest, QuestStateEnum.Accepted);
            foreach (CharacterConfig c in allCharacters)
            {
                var characterObject = viewModel.quests.cachedCharacters.GetCharacterObject(c);
                if (characterObject != null)
                {
                    dialogVisualUtility.FadeCharacter(characterObject, c.isPlayer, 1);
                }
            }

            // Gives the fades one second to play before the quest view is removed.
            yield return new WaitForSeconds(1);

            viewModel.quests.questsView.Remove(quest);
            callback.Dispatch();

            dialogVisualUtility.FadeCharacterView(0, 1, 1, playerCharacterView);
        }

        /// <summary>
        /// Without attachable characters, a QuestViewedCommand is sent, and the quest activates
        /// only if it is Accepted; this path does not yield. With attachable characters, activation
        /// is left to the selection popup, which gets the configured characters, the price and the
        /// resources, and the coroutine waits on that popup.
        /// </summary>
        private IEnumerator ActivateQuest(QuestModel quest, bool attachableCharacters,
            QuestConditionGameResource activateQuestConditionPrice, IList<GameResource> resources)
        {
            if (!attachableCharacters)
            {
                commandExecutor.Execute(new QuestViewedCommand(quest));
                if (quest.State == QuestStateEnum.Accepted)
                {
                    quest.Activate(activateQuestConditionPrice, resources);
                }
            }
            else
            {
                IQuestCharacterSelectionPopup selection = popUpManager.Show<IQuestCharacterSelectionPopup>();
                selection.Init(quest, quest.config.attachableCharacters,
                    activateQuestConditionPrice, resources);
                viewModel.DispatchOnUpdateTutorial();

                yield return new UntilUIWindowActive(selection);
            }
        }
    }
}
