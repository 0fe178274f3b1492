/*
 * Runs one conversation as a task. Run stores the completion callback and starts the injected
 * ConversationManager at the conversation's root dialog, passing it two callbacks: one checks
 * resources before the conversation continues, the other places each dialog bubble at its speaker.
 * When the manager raises hideEvent, the task unhooks itself and reports completion. Conversation
 * must be set before Run.
 */
using FenbeVex.Game.Characters;
using FenbeVex.Configs;
using FenbeVex.DialogEngine.Scripts;
using FenbeVex.DialogEngine.Scripts.Nodes;
using FenbeVex.IoC;
using FenbeVex.Patterns;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.UserResourceEngine.Configs;
using System;
using UnityEngine;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.QuestEngine;
using FenbeVex.Utilities;

namespace FenbeVex.DialogEngine
{
    public class StartConversationTask : ISimpleTask, Injectable, IStartConversationTask
    {
        [Inject]
        private GlobalViewModel globalViewModel;
        [Inject]
        private DialogVisualUtility dialogVisualUtility;
        [Inject]
        private ConversationManager conversationManager;
        [Inject]
        private ICharacterCollectionConfig characterCollection;
        [Inject]
        private DefaultCharacterManager defaultCharacterManager;

        public Conversation Conversation { private get; set; }

        public bool IsResourceUsedInConversation { get; protected set; }

        public void Run(Action OnComplete)
        {
            // Assigns rather than adds, so a later Run replaces the earlier callback.
            this.OnComplete = OnComplete;
            StartConversation();
        }

        private event Action OnComplete;

        private void StartConversation()
        {
            Dialog dialog = Conversation.GetRootDialog();
            // Subscribed before the conversation starts, so a hide raised while StartConversation
            // is still running also completes the task.
            conversationManager.hideEvent += ConversationHideHandler;
            conversationManager.StartConversation(Conversation, dialog, false, false, true, CheckForResourceEventHandler, GetDialogPositionHandler);
        }

        private void ConversationHideHandler()
        {
            // Unhooked first so that later hides on the shared manager do not complete this task
            // again.
            conversationManager.hideEvent -= ConversationHideHandler;
            OnComplete.Dispatch();
        }

        private void CheckForResourceEventHandler(DialogBase dialog, UserResourceEngine.Configs.GameResource[] gameResources, bool showDialogResources)
        {
            // The coroutine reports whether resources are still needed, and the conversation
            // continues only when none are. The flag is set only if the array held at least one
            // resource; a null or empty array continues without setting it.
            CoroutineExecutor.StartCoroutine(dialogVisualUtility.CheckForResourceCoroutine(gameResources, (resourcesNeeded) =>
            {
                if (!resourcesNeeded)
                {
                    if (gameResources != null && gameResources.Length > 0)
                    {
                        IsResourceUsedInConversation = true;
                    }

                    conversationManager.ContinueConversation(dialog, showDialogResources);
                }
            }));
        }

        private void GetDialogPositionHandler(Dialog dialog, bool transition, bool sceneChanged)
        {
            DialogPosition dialogPosition = GetDialogPosition(dialog, characterCollection);
            conversationManager.ContinueSetDialogPosition(dialogPosition, dialog, transition, sceneChanged);
        }

        /// <summary>
        /// Throws when the dialog has no character or no object can be found for it. A player with
        /// no cached object falls back to the default character view. The player's bubble uses
        /// direction Left with pointerRight false; any other speaker uses Right with pointerRight
        /// true.
        /// </summary>
        private DialogPosition GetDialogPosition(Dialog dialog, ICharacterCollectionConfig characters)
        {
            DialogPosition result = new DialogPosition();
            CharacterConfig characterConfig = dialog.character;

            if (characterConfig == null)
            {
                throw new Exception("Dialog character is null: " + dialog.name);
            }

            GameObject ch = globalViewModel.quests.cachedCharacters.GetCharacterObject(dialog.character);

            if (ch == null && dialog.character.isPlayer)
            {
                ch = defaultCharacterManager.DefaultCharacterView.gameObject;
            }

            // Uses Unity's object truth test, so a destroyed GameObject counts as missing just
            // like null.
            if (!ch)
            {
                throw new Exception("Dialog character is not correct: " + dialog.name);
            }

            Transform characterTransform = ch.transform;
            DirectionEnum direction = DirectionEnum.Right;

            if (characterConfig.isPlayer)
            {
                direction = DirectionEnum.Left;
                result.pointerRight = false;
            }
            else
            {
                result.pointerRight = true;
            }

            // Anchors the bubble 240 units above the character in world y: a character at (100,
            // 50, 0) gives (100, 290, 0).
            Vector3 bubbleOffset = new Vector3(characterTransform.position.x, characterTransform.position.y + 240, characterTransform.position.z);
            result.position = dialogVisualUtility.GetDialogPosition(characterTransform, false, false, direction, bubbleOffset);
            return result;
        }
    }
}
