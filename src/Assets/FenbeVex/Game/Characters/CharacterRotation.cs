/*
 * Turns a transform about its up axis in two ways: a timed coroutine that eases from the current
 * rotation to a fixed yaw, or a mouse drag. On a drag, OnMouseDown stores a cursor offset and a
 * start rotation, and every later OnMouseDrag measures against them. Locked blocks dragging but
 * does not affect RotateTo.
 */
using System.Collections;
using FenbeVex.Utilities;
using UnityEngine;

namespace Assets.FenbeVex.Game.Characters
{
    public class CharacterRotation : MonoBehaviour
    {
        public bool Locked
        {
            get;
            set;
        }

        /// <summary>
        /// Falls back to this GameObject's own transform when objectToRotate is unassigned or
        /// destroyed.
        /// </summary>
        private Transform targetTransform => objectToRotate != null ? objectToRotate : transform;

        [SerializeField]
        private Transform objectToRotate;
        [SerializeField] private float rotationTime = 2;

        private Vector3 startPosition;

        private Quaternion startRotation;

        public void RotateTo(float angle)
        {
            CoroutineExecutor.StartCoroutine(RotateToCoroutine(targetTransform.rotation, Quaternion.Euler(0, angle, 0)));
        }

        IEnumerator RotateToCoroutine(Quaternion startRotation, Quaternion endRotation)
        {
            float startTime = Time.time;
            float deltaTime = 0;
            // Elapsed time is read at the top of the loop. With rotationTime 2, half a second in
            // gives t = 0.5 / 2 = 0.25. Lerp clamps t at 1, and a rotationTime of zero or less
            // skips the loop entirely.
            while (deltaTime < rotationTime)
            {
                deltaTime = Time.time - startTime;
                Quaternion rotation = Quaternion.Lerp(startRotation, endRotation, deltaTime / rotationTime);
                if (targetTransform != null)
                {
                    targetTransform.rotation = rotation;
                }
                yield return null;
            }
            // This snap is what sets the final rotation when the loop never ran.
            if (targetTransform != null)
            {
                targetTransform.rotation = endRotation;
            }
        }

        private void OnMouseDown()
        {
            if (Locked)
            {
                return;
            }
            var cam = GameObject.FindObjectOfType<Camera>();
            var screenPosition = cam.WorldToScreenPoint(targetTransform.position);
            // The cursor is stored relative to the target's screen position, so later drags
            // measure movement from where the press began.
            startPosition = Input.mousePosition - screenPosition;
            startRotation = targetTransform.rotation;
        }

        private void OnMouseDrag()
        {
            if (Locked)
            {
                return;
            }
            
            var cam = GameObject.FindObjectOfType<Camera>();
            var screenPosition = cam.WorldToScreenPoint(targetTransform.position);
            var currentPointPosition = Input.mousePosition - screenPosition;

            var totalPositionOffset = currentPointPosition - startPosition;
            // Each horizontal pixel moved since the press is one degree about the object's local
            // up axis. It is applied to the rotation saved at press time, not accumulated per
            // frame, so dragging 30 px right gives startRotation turned by -30°.
            targetTransform.rotation = startRotation * Quaternion.AngleAxis(-totalPositionOffset.x, Vector3.up);
        }
    }
}
