/*
 * Places the friend characters of a quest into the scene, one after another. It finds the first
 * scene-object group that holds a character flagged as a friend and takes that group's friend
 * characters in order. It adds as many of them as there are friend ids on the quest, and no more
 * than the group holds. For each one a routine preloads the character's bundle, adds the character
 * through the quest view and positions its animation view under the given parent. Each routine is
 * awaited before the next begins.
 */
using System.Collections;
using System.Collections.Generic;
using Hollywood.Configs;
using FenbeVex.Configs;
using FenbeVex.Game.Characters;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.ResourcesEngine;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.Game.QuestSystem.Utilities.Visual.Extensions
{
    public static class QuestVisualModelCoopExtensions
    {
        public static IEnumerator AddCoupQuestCharacter(this QuestVisualModel questView, QuestSceneObjects[] currentQuestSceneObjects, Transform questsObjectsTranform, QuestCharactersCache characterCache, IResourceManager resManager)
        {
            // Only the first group with any friend character is used; when no group has one,
            // nothing is added.
            var sceneObjects = currentQuestSceneObjects.Find(x => x.questCharacters.Contains(z => z.character.isFriend));

            if (sceneObjects != null)
            {
                var questFriendCharacters = sceneObjects.questCharacters.FindAll(x => x.character.isFriend);
                int numberOfFriends = questView.quest.vo.friendCharacterIds.Length;
                // Example: three friend slots in the group and two friend ids on the quest give a
                // min of 2, so only the first two slots are filled.
                var min = System.Math.Min(questFriendCharacters.Count, numberOfFriends);
                for (int i = 0; i < min; i++)
                {
                    var friendCharacter = questFriendCharacters[i];
                    yield return CoroutineExecutor.StartCoroutine(AddCharacterRoutine(friendCharacter, questView, questsObjectsTranform, characterCache, resManager)).coroutine;
                }
            }
        }

        private static IEnumerator AddCharacterRoutine(QuestCharacter questCharacter, QuestVisualModel questView, Transform questsObjectsTranform, QuestCharactersCache characterCache, IResourceManager resManager)
        {
            var requiredCharacters = new[] { questCharacter.character };
            var bundleNames = requiredCharacters.Select(x => x.GetCharacterBundleName(resManager));
            var loadRequredCharacters = resManager.PreloadBundles(bundleNames);
            var loadCharacters = CoroutineExecutor.StartCoroutine(loadRequredCharacters);
            // The scene object is created only after the bundle preload coroutine has finished.
            yield return loadCharacters.coroutine;
            var objectTransform = questCharacter.GetCharacterTransform();
            var characterGameObject = questView.AddSceneObject(questCharacter, questView.quest, characterCache, questsObjectsTranform);
            var characterAnimation = characterGameObject.GetComponentInChildren<CharacterAnimationView>();
            // The slot's transform goes to the animation view child, not to the root object,
            // relative to the quests parent.
            characterAnimation.gameObject.SetTransformation(objectTransform, questsObjectsTranform);
        }
    }
}
