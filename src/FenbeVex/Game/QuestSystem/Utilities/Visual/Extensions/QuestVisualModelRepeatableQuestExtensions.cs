/*
 * Stages the character of a repeatable quest in place of a placeholder slot.
 * GetRepeatableQuestCharacterPlaceholder searches the quest's scene-object groups for the slot
 * whose character id equals a fixed placeholder id. A caller can pass that slot to
 * AddRepeatableQuestCharacter, which clones it and sets the clone's character to the config
 * attached to the quest. It then preloads that character's bundle, adds it through the quest view
 * and places its animation view at a position the caller supplies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Hollywood.Configs;
using JetBrains.Annotations;
using FenbeVex.Configs;
using FenbeVex.Game.Characters;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.ResourcesEngine;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.Game.QuestSystem.Utilities.Visual.Extensions
{
    public static class QuestVisualModelRepeatableQuestExtensions
    {
        /// <summary>
        /// Id that marks the placeholder slot; character ids are compared to it exactly.
        /// </summary>
        const string REPEATABLE_QUEST_CHARACTER_PLACEHOLDER = "SceneObject_RepeatableQuestPlaceholer";

        public static IEnumerator AddRepeatableQuestCharacter(this QuestVisualModel questView, QuestCharacter questCharacter, QuestCharactersCache characterCache, ICharacterCollectionConfig characters, IResourceManager resManager, ObjectTransform characterPosition, Transform parent)
        {
            // The character is replaced on the object returned by Clone, not on the slot that was
            // passed in.
            var repeatableQuestCharacter = questCharacter.Clone();
            // The character shown comes from the quest's attached character id, not from the
            // slot's own config.
            var selectedCharacter = characters.GetCharacterConfig(questView.quest.vo.characterAttachedId);
            repeatableQuestCharacter.character = selectedCharacter;

            yield return CoroutineExecutor.StartCoroutine(AddCharacterRoutine(repeatableQuestCharacter, questView, characterPosition, parent, characterCache, resManager)).coroutine;
        }

        static IEnumerator AddCharacterRoutine(QuestCharacter questCharacter, QuestVisualModel questView, ObjectTransform characterPosition, Transform parent, QuestCharactersCache characterCache, IResourceManager resManager)
        {
            var requiredCharacters = new[] { questCharacter.character };
            var bundleNames = requiredCharacters.Select(x => x.GetCharacterBundleName(resManager));
            var loadRequredCharacters = resManager.PreloadBundles(bundleNames);
            var loadCharacters = CoroutineExecutor.StartCoroutine(loadRequredCharacters);
            yield return loadCharacters.coroutine;
            
            var characterGameObject = questView.AddSceneObject(questCharacter, questView.quest, characterCache, parent);
            var characterAnimation = characterGameObject.GetComponentInChildren<CharacterAnimationView>();
            // Unlike the friend-character routine, the position comes from the caller's
            // ObjectTransform rather than from the slot.
            characterAnimation.gameObject.SetTransformation(characterPosition, parent);
        }

        [CanBeNull]
        public static QuestCharacter GetRepeatableQuestCharacterPlaceholder(this IEnumerable<QuestSceneObjects> currentQuestSceneObjects) 
        {
            // Groups are searched in order, and the id is read only on slots whose character is
            // set.
            var repeatableSceneObjets =
                currentQuestSceneObjects.Find(
                    x => x.questCharacters.Contains(z => z.character != null && z.character.id == REPEATABLE_QUEST_CHARACTER_PLACEHOLDER));

            if (repeatableSceneObjets != null)
            {
               // The same predicate is applied again to return the matching slot itself from the
               // group that was found.
               var repeatableCharacter = repeatableSceneObjets.questCharacters.Find(x => x.character != null && x.character.id == REPEATABLE_QUEST_CHARACTER_PLACEHOLDER);
               return repeatableCharacter;
            }

            // Returned when no group holds the placeholder, so callers must handle null as the
            // attribute signals.
            return null;
        }
    }
}
