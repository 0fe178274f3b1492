/*
 * Spreads characters apart along the x axis. Characters closer than 100 units in x are moved onto
 * free slots, which are the children of the scene object named CharacterPositions. Only characters
 * with a CharacterView at alpha of at least 1 take part, and y and z never change.
 * FixCharacterPositions rebuilds the free-slot map, then repeatedly finds an overlapping pair,
 * moves one member to the nearest free slot and marks that slot taken.
 */
using System;
using System.Collections.Generic;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.Characters;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.QuestEngine.Utilities
{
    public class CharcterPositionUtility : IUtility, Injectable
    {
        [Inject] private GlobalViewModel viewModel;
        [Inject] private ILogger logger;

        /// <summary>
        /// Maps each slot object to a flag: false marks a free slot, true one filled during the
        /// current run.
        /// </summary>
        private Dictionary<GameObject, bool> characterPositions = new Dictionary<GameObject, bool>();
        private const int MIN_CHARACTERS_DISTANCE = 100;
        public void FixCharacterPositions()
        {
            InitCharacterPositions();
            if (characterPositions.Count == 0)
            {
                return;
            }
            var loopCount = 0;
            var touchingCharacter = GetTouchingCharacter();
            // Bounded by the number of free slots. When no free slot is left, the same character
            // is found again and the loop only counts up to that bound.
            while (touchingCharacter != null && loopCount < characterPositions.Count)
            {
                loopCount++;
                // Example: free slots sit at x 0 and 600, with characters at 280 and 330. The
                // character at 330 moves to the slot at 600, which is 270 away against 330, and no
                // overlapping pair remains.
                var newPositionCharacter = GetNextAvailableCharacterPosition(touchingCharacter);
                if (newPositionCharacter != null)
                {
                    var originalTouchingCharacterPosition = touchingCharacter.transform.position;
                    touchingCharacter.transform.position = new Vector3(newPositionCharacter.transform.position.x, originalTouchingCharacterPosition.y, originalTouchingCharacterPosition.z);
                    characterPositions[newPositionCharacter] = true;
                    touchingCharacter = GetTouchingCharacter();
                }
            }
        }

        private GameObject GetNextAvailableCharacterPosition(GameObject characterObject)
        {
            var targetPosX = characterObject.transform.position.x;
            var characterPositionObjects = characterPositions.Keys.ToArray();
            // Orders slots by x distance to the character, truncated to whole units, nearest
            // first.
            characterPositionObjects.Sort(delegate (GameObject a, GameObject b)
            {
                var diffA = (int)Math.Abs(a.transform.position.x - targetPosX);
                var diffB = (int)Math.Abs(b.transform.position.x - targetPosX);
                return diffA - diffB;
            });
            foreach (var key in characterPositionObjects)
            {
                var available = characterPositions[key];
                if (available == false)
                {
                    return key;
                }
            }
            return null;
        }

        /// <summary>
        /// A slot counts as free only when no visible character is within 100 units of it in x. If
        /// no CharacterPositions object exists, the map keeps what it held from the previous call.
        /// </summary>
        private void InitCharacterPositions()
        {
            var emptyCharacterPositions = GameObject.Find("CharacterPositions");
            if (emptyCharacterPositions != null)
            {
                characterPositions.Clear();
                var characterObjects = viewModel.quests.cachedCharacters.GetAllCharacterGameObjectsButNotObjects;
                foreach (Transform child in emptyCharacterPositions.transform)
                {
                    var nearCharacter = GetNearCharacter(child.gameObject, characterObjects);
                    if (nearCharacter == null)
                    {
                        characterPositions.Add(child.gameObject, false);    
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns the other member of the first overlapping pair in array order, and that
        /// character is the one that gets moved.
        /// </summary>
        private GameObject GetTouchingCharacter()
        {
            var characterObjects = viewModel.quests.cachedCharacters.GetAllCharacterGameObjectsButNotObjects;
            for (var i = 0; i < characterObjects.Length; i++)
            {
                var checkingCharacter = characterObjects[i];
                if (checkingCharacter == null || checkingCharacter.gameObject == null) continue;
                var characterView = checkingCharacter.GetComponent<CharacterView>();
                // Characters without a CharacterView, or with alpha below 1, are neither checked
                // nor treated as neighbours.
                if (characterView == null || characterView.Alpha < 1f) continue;
                var nearCharacter = GetNearCharacter(checkingCharacter, characterObjects);
                if (nearCharacter != null)
                {
                    Debug.Log("nearCharacter : " + nearCharacter.gameObject.name + " - checkingCharacter: " + checkingCharacter);
                    return nearCharacter;
                }
            }

            return null;
        }

        /// <summary>
        /// The distance check is strict, so characters exactly 100 apart do not count as near.
        /// </summary>
        private GameObject GetNearCharacter(GameObject checkingCharacter, GameObject[] characerObjects)
        {
            for(var j = 0; j < characerObjects.Length; j++)
            {
                var otherCharacter = characerObjects[j];
                if (otherCharacter == null || otherCharacter.gameObject == null) continue;
                var otherCharacterView = otherCharacter.GetComponent<CharacterView>();
                if (otherCharacterView == null || otherCharacterView.Alpha < 1f) continue;
                
                if (otherCharacter != null && otherCharacter != checkingCharacter)
                {
                    var xDistance = Mathf.Abs(checkingCharacter.transform.position.x - otherCharacter.transform.position.x);
                    if (xDistance < CharcterPositionUtility.MIN_CHARACTERS_DISTANCE)
                    {
                        return otherCharacter;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Logs each slot's name with its taken flag.
        /// </summary>
        private void DebugAvailableCharacterPositions()
        {
            foreach(var pos in characterPositions)
            {
                logger.Log("# "+ pos.Key.gameObject.name + ": "+pos.Value);    
            }
        }
    }
}
