/*
 * Helper, filled by injection, for the character visuals of quest dialogs and for resource checks.
 * It computes a dialog position from an anchor child of a character. It places and initialises
 * character objects under a parent, and creates dressed character views through the factory and
 * the dress-up helper. It fades characters kept in the global quest character cache by tweening
 * their alpha. A coroutine checks whether a set of game resources is available, opens an
 * out-of-resource popup when it is not, and reports through a callback after the popup closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Hollywood.Configs;
using Hollywood.Views.HeaderViews;
using FenbeVex.Configs;
using FenbeVex.Core;
using FenbeVex.Core.UI;
using FenbeVex.Core.Utilities;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.Characters;
using FenbeVex.Game.Clothes;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.UI;
using FenbeVex.Utilities;
using FenbeVex.Utilities.Tweening;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using UnityEngine;

namespace FenbeVex.QuestEngine.Utilities
{
    public class DialogVisualUtility : Injectable
    {
        [Inject]
        IDressUpHelper dressUpHelper;

        [Inject]
        ICharacterFactory characterFactory;

        [Inject]
        ITween tween;

        [Inject]
        IResourceUtils resUtils;

        [Inject]
        IGameResourceModel resModel;
            
        [Inject]
        PopUpManager popUpManager;

        [Inject]
        GlobalViewModel globalViewModel;

        public Vector3 GetDialogPosition(Transform characterTransform, bool isPokerScene, bool isObject, DirectionEnum direction, Vector3 position)
        {
            // Objects and characters outside a poker scene use the DialogPos child; only
            // non-object characters in a poker scene use DialogPosPokerScene.
            var positionPath = isObject || !isPokerScene ? "DialogPos" : "DialogPosPokerScene";
            if(characterTransform == null)
            {
                return Vector3.zero;
            }
            var dialogPosTranasform = characterTransform.transform.Find(positionPath);
            var offsetX = dialogPosTranasform.transform.position.x - characterTransform.transform.position.x;
            var offsetY = dialogPosTranasform.transform.position.y - characterTransform.transform.position.y;
            // The anchor's world offset from the character is added to the given position, and z
            // is fixed at -1700. Example: a character at x 100 with its anchor at x 160 and a
            // position x of 500 gives 560, or 440 when facing left.
            var dialogPos = new Vector3(position.x + offsetX, position.y + offsetY, -1700);
            if (direction == DirectionEnum.Left)
            {
                dialogPos = new Vector3(position.x - offsetX, dialogPos.y, dialogPos.z);
            }
            return dialogPos;
        }

        public void SetCharacterTransform(GameObject characterGameObject, Transform parent, CharacterConfig characterConfig, MZTransform transform, bool invisible = false)
        {
            if (characterGameObject == null)
            {
                return;
            }
            var gameObjectTransform = characterGameObject.transform;
            // Non-object characters are lowered by 210 units, and the config with one specific
            // name by 156 instead; objects get no offset.
            var offset = Vector3.zero;
            if(characterConfig.name == "CharacterData_Julie")
            {
                offset = new Vector3(0f, -156f, 0f);
            } else if (characterConfig.isObject == false)
            {
                offset = new Vector3(0f, -210f, 0f);
            }
            // With worldPositionStays false, the local position, scale and rotation set below are
            // relative to the new parent.
            gameObjectTransform.transform.SetParent(parent, false);
            gameObjectTransform.localPosition = transform.position + offset;
            gameObjectTransform.localScale = transform.scale;
            var characterAnimationView = characterGameObject.GetComponentInChildren<CharacterAnimationView>();
            // Rotation and visibility are applied only when an animation view exists; without one
            // the object keeps its rotation and active state.
            if (characterAnimationView != null)
            {
                characterAnimationView.InjectMono();
                characterAnimationView.Character = characterConfig;
                // Init runs only while the view reports itself uninitialised, after a second
                // injection.
                if (characterAnimationView.Inited == false)
                {
                    characterAnimationView.InjectMono();
                    characterAnimationView.Init();
                }
                characterAnimationView.transform.localRotation = transform.rotation;
                // Passing invisible as true deactivates the whole object.
                characterGameObject.gameObject.SetActive(!invisible);
            }
        }

        public GameObject CreateCharacterView(CharacterConfig characterConfig, IList<ClothesConfig> clothes, IList<ColorConfig> colors)
        {
            // The character is dressed with the given clothes and colours before its GameObject is
            // returned.
            var characterView = characterFactory.CreateCharacter(characterConfig);
            dressUpHelper.DressUpCharacter(characterView, clothes, colors);
            return characterView.gameObject;
        }

        public void FadeCharacter(CharacterConfig character, bool value, float time)
        {
            // The object is looked up in the global quest cache; if the lookup yields no object,
            // the overload below does nothing.
            GameObject characterGameObject = globalViewModel.quests.cachedCharacters.GetCharacterObject(character);
            FadeCharacter(characterGameObject, value, time);
        }

        public void FadeCharacter(GameObject characterGameObject, bool value, float time)
        {
            if (characterGameObject)
            {
                var cv = characterGameObject.GetComponent<CharacterView>();
                if (cv != null)
                {
                    // True fades in from 0 to 1 and false fades out from 1 to 0, always starting
                    // at the fixed end rather than at the current alpha.
                    if (value)
                    {
                        FadeCharacterView(0f, 1f, time, cv);
                    }
                    else
                    {
                        FadeCharacterView(1f, 0f, time, cv);
                    }
                }
            }
        }

        public void FadeCharacterView(float from, float to, float time, CharacterView characterView)
        {
            // Nothing happens when the alpha already equals the target; otherwise the tween starts
            // at from, whatever the current alpha is.
            if (characterView.Alpha != to)
            {

                // A time of zero sets the alpha at once instead of starting a tween.
                if (time == 0)
                {
                    characterView.SetAlphaColor(to);
                }
                else
                {
                    var tweenTask = new TweenTask(from, to, (x) =>
                    {
                        // The tween callback checks that the view still exists, because it may be
                        // destroyed while the linear tween runs.
                        if(characterView != null)
                        {
                            characterView.SetAlphaColor(x);
                        }
                    });

                    tween.Move(new[] { tweenTask }, time, TweenType.linear, null);
                }
            }
        }

        /// <summary>
        ///  Проверка ресурсов по квесту. Если ресурсов не хватает - показывает окно нехватки ресурсов; в callback передаётся true, если ресурсов по-прежнему не хватает
        /// </summary>
        public IEnumerator CheckForResourceCoroutine(GameResource[] gameResources, Action<bool> callback)
        {
            var resourcesNeeded = GetResourceNeeded(gameResources);
            
            if (resourcesNeeded.Count > 0)
            {
                // The popup shows only the first shortfall's target resource, even when several
                // resources are short.
                var popup = popUpManager.Show<OutOfResourcePopup>(null, true, true, false, true);
                popup.InitView(resourcesNeeded[0].targetResource);
                // The coroutine waits while the popup window is active and then checks the
                // resources again, so resources gained through the popup are counted.
                yield return new UntilUIWindowActive(popup);
                resourcesNeeded = GetResourceNeeded(gameResources);
                if (resourcesNeeded.Count > 0)
                {
                    callback.Dispatch(true);
                    yield break;
                }
            }
            
            // Reached when nothing was short or when the shortfall was covered while the popup was
            // open.
            callback.Dispatch(false);
        }

        IList<ResourceError> GetResourceNeeded(GameResource[] gameResources)
        {
            // Each resource is cast to a transaction, and the transactions are checked as a group
            // against the current resource model.
            var transactions = gameResources.Select(x => (GameResourceTransaction)x).ToArray();
            var commandErrors = resUtils.GetApplyTransactionsErrors(transactions, resModel);
            // Errors that are not ResourceError are dropped, so only resource shortfalls count.
            var resouceErrors = commandErrors.Select(x => (x as ResourceError)).ToList();
            resouceErrors.RemoveAll(x => x == null);
            // An empty list means no resource shortfall was reported.
            return resouceErrors;
        }

        IEnumerator FadeCharacterView(GameObject go, float time, bool value)
        {
            // Waits the given number of seconds, then sets the object's active state if the object
            // still exists.
            yield return new WaitForSeconds(time);

            if (go != null)
            {
                go.SetActive(value);
            }
        }

        public void HideAllCharactersExcept(Func<CharacterConfig, bool> filter, float time)
        {
            var cachedCharacters = globalViewModel.quests.cachedCharacters;
            // The always-true predicate fetches every cached pair of character config and object.
            var cachedCharactersGameObjects = cachedCharacters.FindAllCharacters(x => true);
            foreach (var keyValue in cachedCharactersGameObjects)
            {
                // Characters for which filter returns true are faded out over the given time; the
                // others are left alone, and missing or inactive objects are skipped.
                if (filter(keyValue.Key) == true)
                {
                    if (keyValue.Value != null && keyValue.Value.activeInHierarchy == true)
                        FadeCharacter(keyValue.Value, false, time);
                }
            }
        }
    }
}
