/*
 * Runs a conversation as a graph action and keeps the action running until the quest state says
 * the conversation is no longer shown. Execution first marks a quest interaction as in progress. A
 * phone conversation with a phone character fades that character, rings, and waits in a coroutine
 * before starting; any other case starts at once. The conversation manager receives callbacks from
 * here for resource checks, dialog placement and custom animations, and these map dialog
 * characters through the blackboard substitution list. OnUpdate ends the action after the
 * conversation has started and is hidden again, and clears the interaction flag one second later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using JetBrains.Annotations;
using FenbeVex.Configs;
using FenbeVex.DialogEngine;
using FenbeVex.DialogEngine.Scripts;
using FenbeVex.DialogEngine.Scripts.Nodes;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.Characters;
using FenbeVex.Game.Events;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.Utilities;
using NodeCanvas.Framework;
using UnityEngine;

namespace FenbeVex.StateMachines
{
    public class ShowConversationAction : GameAction
    {
        public BBParameter<bool> continueConversation;

        [BlackboardOnly] public BBParameter<Conversation> conversation;

        /// <summary>
        /// Constants and the JSON dictionary are not read here; they are passed straight to the
        /// conversation manager when the conversation starts.
        /// </summary>
        [BlackboardOnly] public BBParameter<List<KeyValuePair<string, string>>> constants;

        /// <summary>
        /// Substitution pairs: a dialog whose character matches a key is positioned and animated as
        /// the paired value instead.
        /// </summary>
        [BlackboardOnly]
        public BBParameter<List<KeyValuePair<CharacterConfig, CharacterConfig>>> characters;

        [BlackboardOnly] public BBParameter<Dictionary<string, string>> jsonDictonary;

        [Inject] [NotNull] ConversationManager conversationManager;
        [Inject] DialogVisualUtility dialogVisualUtility;

        [Inject] GlobalViewModel globalViewModel;
        [Inject] DefaultCharacterManager defaultCharacterManager;

        [BlackboardOnly] public BBParameter<CharacterConfig> phoneCharacter;

        [BlackboardOnly] public BBParameter<List<int>> dialogOptionsToHide;

        /// <summary>
        /// Set only by StartConversation, so OnUpdate cannot end the action while a call is still
        /// ringing; OnUpdate clears it so that the end path runs once.
        /// </summary>
        bool conversationStarted;

        protected override string info =>
            $"Show {conversation}; {constants}; {phoneCharacter};{dialogOptionsToHide}";

        protected override void OnExecute()
        {
            globalViewModel.quests.SetQuestInteractionInProgress(true);

            // Ringing needs both a phone-type conversation and a phone character; a phone
            // conversation without a phone character starts directly, like any other.
            if (conversation.value.type == ConversationTypeEnum.Phone && phoneCharacter.value != null)
            {
                HidePhoneCharacter();

                conversationManager.Ring(conversation.value, phoneCharacter.value);

                CoroutineExecutor.StartCoroutine(Ring());
            }
            else
            {
                StartConversation();
            }
        }

        #region Ring

        private IEnumerator Ring()
        {
            // Polls each frame while the phone still rings and cannot be shown yet; the wait stops
            // when either the ring ends or the phone becomes showable, and the conversation starts
            // in both cases.
            while (globalViewModel.quests.PhoneIsRinging && !globalViewModel.CanShowPhone)
            {
                yield return null;
            }

            StartConversation();
        }

        private void StartConversation()
        {
            Dialog rootDialog = null;

            // Continuing resumes from the manager's current dialog, not from the conversation's
            // root, so the manager must already hold a dialog in progress.
            if (continueConversation.value)
            {
                rootDialog = conversationManager.currentDialog;
            }
            else
            {
                rootDialog = conversation.value.GetRootDialog();
            }

            conversationStarted = true;


            // The three booleans are passed by position. The callbacks are how the manager asks
            // this action for resource checks, bubble positions and custom animations during the
            // run.
            conversationManager.StartConversation(conversation.value,
                rootDialog,
                false,
                false,
                true,
                CheckForResourceEventHandler,
                GetDialogPositionHandler,
                phoneCharacter.value,
                constants.value,
                jsonDictonary.value,
                PlayCustomAnimation,
                dialogOptionsToHide.value);
        }

        #endregion

        #region VisualFunctions

        private void HidePhoneCharacter()
        {
            GameObject phoneCharacterObject = GetCharacterObject(phoneCharacter.value);

            if (phoneCharacterObject)
            {
                // Fades over half a second; if the character has no scene object, nothing is faded
                // and ringing still goes ahead.
                dialogVisualUtility.FadeCharacter(phoneCharacterObject, false, .5f);
            }
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();


            // Ends once the conversation has started and the quest state no longer reports it as
            // shown; the flag is cleared first so that later frames do not end the action again.
            if (conversationStarted && !globalViewModel.quests.ConversationShown)
            {
                conversationStarted = false;

                CoroutineExecutor.StartCoroutine(ResetInterationWithDelay());

                EndAction();
            }
        }

        /// <summary>
        /// Runs on the coroutine executor, so it outlives this action, which ends in the same
        /// frame; the interaction flag set in OnExecute stays true for one more second.
        /// </summary>
        IEnumerator ResetInterationWithDelay()
        {
            yield return new WaitForSeconds(1f);

            //To avoid node finish before start - reset interation with delay
            globalViewModel.quests.SetQuestInteractionInProgress(false);
        }

        private void GetDialogPositionHandler(Dialog dialog, bool transition, bool sceneChanged)
        {
            // The position is computed here and handed back to the manager, which finishes its own
            // placement with the transition and scene-changed flags unchanged.
            DialogPosition dialogPosition = GetDialogPosition(dialog);

            conversationManager.ContinueSetDialogPosition(dialogPosition, dialog, transition, sceneChanged);
        }

        private DialogPosition GetDialogPosition([NotNull] Dialog dialog)
        {
            DialogPosition dialogPosition = new DialogPosition();

            CharacterConfig character = dialog.character;

            // Substitution applies only when a pair list is set; otherwise the dialog's own
            // character decides the position.
            if (characters.value != null)
            {
                character = TransformCharacter(character);
            }

            GameObject characterObject = GetCharacterObject(character);
            // A character with no scene object stops placement with an exception that names the
            // dialog.
            if (!characterObject)
            {
                throw new Exception($"Dialog character is not correct: {dialog.name}");
            }

            Transform characterObjectTransform = characterObject.transform;

            dialogPosition.parent = characterObject.transform.parent;

            DirectionEnum direction = DirectionEnum.Left;

            // Player lines use the Right direction and a right-hand pointer; every other character
            // uses Left with a left-hand pointer.
            if (character.isPlayer)
            {
                direction = DirectionEnum.Right;

                dialogPosition.pointerRight = true;
            }
            else
            {
                dialogPosition.pointerRight = false;
            }

            // The target is 240 units above the character on y, with x and z kept; a character at
            // (100, 50, 0) gives (100, 290, 0).
            Vector3 targetOffset = new Vector3(characterObjectTransform.position.x,
                characterObjectTransform.position.y + 240, characterObjectTransform.position.z);

            dialogPosition.position = dialogVisualUtility.GetDialogPosition(characterObjectTransform, false, false,
                direction, targetOffset);

            return dialogPosition;
        }

        private void PlayCustomAnimation(CharacterConfig characterConfig, string sourceAnimationName)
        {
            CharacterConfig transformedCharacter = TransformCharacter(characterConfig);

            // The name is rebuilt only when substitution changed the character id; the same id
            // keeps the source animation name.
            var animationName = transformedCharacter.id != characterConfig.id
                ? RebuildAnimationName(sourceAnimationName, transformedCharacter.id)
                : sourceAnimationName;

            new CharacterAnimationEvent
            {
                character = transformedCharacter, anim = animationName
            }.Dispatch();
        }

        /// <summary>
        /// Keeps the text after the first "_Anim_" (matched ignoring case) and prefixes it with the
        /// target id's text after that id's first underscore. For example, source "Old_Anim_Wave"
        /// with target "chr_Bob" gives "Bob_Anim_Wave". If either marker is missing, the source
        /// name is returned unchanged.
        /// </summary>
        private static string RebuildAnimationName(string sourceAnimationName, string targetCharacterId)
        {
            int animationPostfixIndex = sourceAnimationName.IndexOf("_Anim_", StringComparison.InvariantCultureIgnoreCase);

            if (animationPostfixIndex == -1)
            {
                return sourceAnimationName;
            }

            int characterPrefixIndex = targetCharacterId.IndexOf("_", StringComparison.InvariantCultureIgnoreCase);

            if (characterPrefixIndex == -1)
            {
                return sourceAnimationName;
            }

            var animationKey = sourceAnimationName.Substring(animationPostfixIndex + "_Anim_".Length);

            var characterPostfix = targetCharacterId.Substring(characterPrefixIndex + 1);
            
            var stringBuilder = new StringBuilder();
            stringBuilder.Append(characterPostfix);
            stringBuilder.Append("_Anim_");
            stringBuilder.Append(animationKey);

            return stringBuilder.ToString();
        }

        private CharacterConfig TransformCharacter([NotNull] CharacterConfig characterConfig)
        {
            if (characters.value == null)
            {
                return characterConfig;
            }

            // Keys are compared with ==, and the first matching pair wins, so later duplicates of
            // a key are ignored; an unmatched config comes back as is.
            foreach (KeyValuePair<CharacterConfig, CharacterConfig> characterPair in characters.value)
            {
                if (characterPair.Key == characterConfig)
                {
                    return characterPair.Value;
                }
            }

            return characterConfig;
        }

        private GameObject GetCharacterObject(CharacterConfig character)
        {
            // The player resolves to the default character view's object; every other character
            // comes from the quest state's cached character lookup.
            if (character.isPlayer)
            {
                var playerWithOutfit = defaultCharacterManager.DefaultCharacterView.gameObject;

                return playerWithOutfit;
            }

            return globalViewModel.quests.cachedCharacters.GetCharacterObject(character);
        }

        private void CheckForResourceEventHandler(DialogBase dialog, GameResource[] gameResources, bool showDialogResources)
        {
            // The check runs as a coroutine. The conversation continues only when the callback
            // reports that no resources are needed; otherwise this handler does not continue it.
            CoroutineExecutor.StartCoroutine(dialogVisualUtility.CheckForResourceCoroutine(gameResources,
                (bool resourcesNeeded) =>
                {
                    if (!resourcesNeeded)
                    {
                        conversationManager.ContinueConversation(dialog, showDialogResources);
                    }
                }));
        }

        #endregion
    }
}
