/*
 * Graphic raycaster that can restrict clicks to a given set of objects. While a restriction set is
 * held, hits are kept only for objects in the set or tagged "Debug" or AlwaysClickable. The object
 * pressed earlier is re-added if it is in the set. A null set, the state after ResetRestriction,
 * leaves the base raycast results unchanged.
 */
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;

namespace FenbeVex.Game.QuestSystem.Managers
{
    public class MZRaycaster : GraphicRaycaster
    {
        const string DEBUG_TAG = "Debug";
        public const string SYSTEM_TAG = "AlwaysClickable";
        HashSet<GameObject> gameObjectsToBeClicked;

        public void RestrictClickableObjects(HashSet<GameObject> gameObjects)
        {
            // The set is stored by reference, so later changes the caller makes to it affect the
            // filtering.
            gameObjectsToBeClicked = gameObjects;
        }

        public void ResetRestriction()
        {
            gameObjectsToBeClicked = null;
        }

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            base.Raycast(eventData, resultAppendList);

            if (gameObjectsToBeClicked != null)
            {
                // A copy is needed because the list is cleared and refilled. Every entry already
                // in the list, including any added before this call, goes through the filter.
                List<RaycastResult> copy =
                    new List<RaycastResult>(resultAppendList);

                // Clear list
                resultAppendList.Clear();

                foreach (RaycastResult raycastResult in copy)
                {
                    bool isClickable =
                        gameObjectsToBeClicked.Contains(raycastResult.gameObject) ||
                        raycastResult.gameObject.tag == DEBUG_TAG ||
                        raycastResult.gameObject.tag == SYSTEM_TAG;

                    if (isClickable)
                    {
                        resultAppendList.Add(raycastResult);
                    }
                }

                // Always append the object that was mouse-downed as well
                if (gameObjectsToBeClicked.Contains(eventData.pointerPress))
                {
                    // Appended at the end of the list even when the pressed object is not under
                    // the pointer now. Its index equals the current count.
                    RaycastResult pressedOnActionable = new RaycastResult
                    {
                        gameObject = eventData.pointerPress,
                        module = this,
                        index = resultAppendList.Count
                    };

                    resultAppendList.Add(pressedOnActionable);
                }
            }
        }
    }
}
