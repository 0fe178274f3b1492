/*
 * Spreads visible characters along x so that no two fully opaque non-object characters stand
 * closer than 100 units. Free slots are the children of the scene object named
 * "CharacterPositions" that have no visible character near them. FixCharacterPositions keeps
 * finding a character that is too close to another and moves it to the nearest untaken slot. The
 * slot map is rebuilt at the start of each call when the container exists.
 */
using System.Collections.Generic;
using FenbeVex.Configs;
using FenbeVex.Game;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.Characters;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.UI;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.QuestEngine.Utilities
{
    public class CharacterPositionUtility : Injectable, IUtility
    {
        private const int MIN_CHARACTERS_DISTANCE = 100;
        [Inject] private GlobalViewModel viewModel;
        [Inject] private ILogger logger;

        /// <summary>
        /// Keys are free slot objects; a value becomes true once a character has been moved into
        /// that slot during the current pass.
        /// </summary>
        private Dictionary<GameObject, bool> characterPositions = new Dictionary<GameObject, bool>();

        public void FixCharacterPositions()
        {
            InitCharacterPositions();

            if (characterPositions.Count == 0)
            {
                return;//no free character positions found
            }

            // The loop runs at most once per free slot, and index advances even when no slot is
            // left, so it always ends. With three free slots, at most three characters are moved.
            int index = 0;
            GameObject checkingObject = GetTouchingCharacter();
            while (checkingObject != null && index < characterPositions.Count)
            {
                GameObject nextAvailableObject = GetNextAvailableCharacterPosition(checkingObject);

                if (nextAvailableObject != null)
                {
                    Vector3 temp = checkingObject.transform.position;
                    // Only x changes; the character keeps its own y and z.
                    checkingObject.transform.position = new Vector3(nextAvailableObject.transform.position.x, temp.y, temp.z);
                    characterPositions[nextAvailableObject] = true;
                    // Rescans after each move, because the move may clear the overlap or create a
                    // new one.
                    checkingObject = GetTouchingCharacter();
                }

                index++;
            }
        }

        /// <summary>
        /// Orders slots by truncated absolute x distance from the character and returns the closest
        /// untaken one, or null. For a character at x=250 and slots at 100, 300 and 600, the
        /// distances are 150, 50 and 350, so the slot at 300 is picked if free.
        /// </summary>
        private GameObject GetNextAvailableCharacterPosition(GameObject characterObject)
        {
            float targetPosX = characterObject.transform.position.x;
            GameObject[] keys = characterPositions.Keys.ToArray();
            keys.Sort((a, b) =>
            {
                int disA = (int)Mathf.Abs(a.transform.position.x - targetPosX);
                int disB = (int)Mathf.Abs(b.transform.position.x - targetPosX);
                return disA - disB;
            });

            foreach (GameObject gameObject in keys)
            {
                if (characterPositions[gameObject] == false)
                {
                    return gameObject;
                }
            }

            return null;
        }

        private void InitCharacterPositions()
        {
            // Only the direct children of this container are read as slots; without the container,
            // the map is not cleared here.
            GameObject characterPositionsContainer = GameObject.Find("CharacterPositions");
            if (characterPositionsContainer != null)
            {
                characterPositions.Clear();

                QuestCharactersCache cache = viewModel.quests.cachedCharacters;
                GameObject[] characterObjects =
                    cache.FindAllCharacters(x => x.isObject == false).Select(x => x.Value).ToArray();
                foreach (Transform t in characterPositionsContainer.transform)
                {
                    GameObject nearCharacter = GetNearCharacter(t.gameObject, characterObjects);

                    // A slot that already has a visible character within the minimum distance is
                    // left out of the map entirely.
                    if (nearCharacter == null)
                    {
                        characterPositions.Add(t.gameObject, false);
                    }
                }
            }
        }

        /// <summary>
        /// Goes through the cached non-object characters in cache order, skipping null ones and
        /// those without a CharacterView or with Alpha below 1. Returns the first other visible
        /// character too close to one of them; that returned character is the one moved.
        /// </summary>
        private GameObject GetTouchingCharacter()
        {
                var cache = viewModel.quests.cachedCharacters;
                var characterObjects =
                    cache.FindAllCharacters(x => x.isObject == false).Select(x => x.Value).ToArray();
                for (int index = 0; index < characterObjects.Length; index++)
                {
                    GameObject checkingCharacter = characterObjects[index];
                    if (checkingCharacter == null || checkingCharacter.gameObject == null)
                    {
                        continue;
                    }

                    CharacterView checkingCharacterView = checkingCharacter.GetComponent<CharacterView>();
                    if (checkingCharacterView == null || checkingCharacterView.Alpha < 1)
                    {
                        continue;
                    }

                    GameObject nearCharacter = GetNearCharacter(checkingCharacter, characterObjects);
                    if (nearCharacter != null)
                    {
                        UnityEngine.Debug.Log("nearCharacter : " + nearCharacter.gameObject.name + " - checkingCharacter: " + checkingCharacter);
                        return nearCharacter;
                    }
                }

                return null;
        }

        /// <summary>
        /// Returns the first fully opaque character other than checkingCharacter whose x gap is
        /// strictly below 100. A gap of 99 counts as near; a gap of 100 does not.
        /// </summary>
        private GameObject GetNearCharacter(GameObject checkingCharacter, GameObject[] characerObjects)
        {
            for (int i = 0; i < characerObjects.Length; i++)
            {
                GameObject character = characerObjects[i];

                if (character == null || character.gameObject == null)
                {
                    continue;
                }

                CharacterView characterView = character.GetComponent<CharacterView>();
                if (characterView == null || characterView.Alpha < 1)
                {
                    continue;
                }

                if (character != null && character != checkingCharacter)
                {
                    float dis = Mathf.Abs(checkingCharacter.transform.position.x - character.transform.position.x);
                    if (dis < MIN_CHARACTERS_DISTANCE)
                    {
                        return character;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Logs each free slot's name and whether it has been taken.
        /// </summary>
        private void DebugAvailableCharacterPositions()
        {
            foreach (KeyValuePair<GameObject, bool> pair in characterPositions)
            {
                logger.Log("# " + pair.Key.gameObject.name + ": " + pair.Value);
            }
        }
    }
}
