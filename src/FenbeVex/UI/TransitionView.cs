/*
 * Transition overlay with a three-step status that fades in and out and can restrict input to
 * itself. Show activates the panel and tweens color from 0 to 1 over fadeInTime. Hide tweens color
 * from 1 to 0 over fadeOutTime and then calls HideNow, which deactivates the panel, marks the view
 * Hidden, destroys any custom prefab object and lifts input restrictions. BlockInput limits every
 * MZRaycaster it finds to this object and its raycast-target images.
 */
using FenbeVex.Game.QuestSystem.Managers;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.Utilities.Tweening;
using FenbeVex.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityEngine;

namespace FenbeVex.UI
{
    public class TransitionView : UIView
    {
        [Inject] private ITween tween;

        [SerializeField] protected GameObject panelObject = null;
        [SerializeField] protected StandardText descriptionText = null;
        [SerializeField] protected StandardText loadingText = null;

        public Action clickAction;
        public Action hideAction;

        [Range(0.0f, 5.0f)]
        public float fadeInTime;
        [Range(0.0f, 5.0f)]
        public float fadeOutTime;

        public override bool IsVisible
        {
            // Visibility follows the panel object rather than this view's own game object.
            get { return panelObject.gameObject.activeInHierarchy; }
        }

        public TransitionViewStatus status { get; private set; } = TransitionViewStatus.Hidden;

        /// <summary>
        /// IsHiding covers the fade-out, from a Hide call until its HideNow callback.
        /// </summary>
        public enum TransitionViewStatus
        {
            Hidden,
            IsHiding,
            Shown
        }

        protected GameObject customPrefabObject = null;

        public override void Init()
        {
            base.Init();
            {
                var canvas = GetComponent<Canvas>();

                if (canvas != null)
                {
                    // overrideSorting lets this canvas use its own sorting order instead of
                    // inheriting its parent's.
                    canvas.overrideSorting = true;
                }
            }
        }

        public override void Show()
        {
            if(status != TransitionViewStatus.Shown)
            {
                status = TransitionViewStatus.Shown;

                // When a custom prefab object is present, the status still becomes Shown but the
                // panel is not activated and no fade runs.
                if (customPrefabObject == null)
                {
                    panelObject.SetActive(true);

                    List<TweenTask> tweenTasks = new List<TweenTask>();

                    UIExtension.ColorTask(transform, 0, 1, out var colorTask);

                    tweenTasks.AddRange(new[]
                    {
                        colorTask
                    });

                    tween.Move(tweenTasks.ToArray(), fadeInTime, TweenType.easeOutCubic);
                }
            }
        }

        public override void Hide()
        {
            // Only a Shown view starts a fade-out, so repeated Hide calls during the fade do not
            // restart the tween.
            if(status != TransitionViewStatus.IsHiding && status != TransitionViewStatus.Hidden)
            {
                status = TransitionViewStatus.IsHiding;

                List<TweenTask> tweenTasks = new List<TweenTask>();

                UIExtension.ColorTask(transform, 1, 0, out var colorTask);

                tweenTasks.AddRange(new[]
                {
                    colorTask
                });
                tween.Move(tweenTasks.ToArray(), fadeOutTime, TweenType.easeInCubic, HideNow);
            }
        }

        /// <summary>
        /// Runs as the fade-out completion callback, and can also be called directly to hide
        /// without fading.
        /// </summary>
        public virtual void HideNow()
        {
            if (panelObject != null)
            {
                panelObject.SetActive(false);
            }

            status = TransitionViewStatus.Hidden;

            if (customPrefabObject != null)
            {
                GameObject.Destroy(customPrefabObject);
                customPrefabObject = null;
            }

            // This clears the restriction on every raycaster found, not only the ones this view
            // restricted.
            BlockInput(false);
        }

        public void BlockInput(bool block)
        {
            var raycasters = FindObjectsOfType<MZRaycaster>();
            if (block)
            {

                foreach(var raycaster in raycasters)
                {
                    // Each raycaster receives its own set made of this object and its
                    // raycast-target images.
                    raycaster.RestrictClickableObjects(GetRayCastObjects(gameObject));
                }
            }
            else
            {
                foreach (var raycaster in raycasters)
                {
                    raycaster.ResetRestriction();
                }
            }
        }

        /// <summary>
        /// This is a basic way to add interactivity. You can specify any game object that should be allowed to receive raycasts.
        /// </summary>
        /// <param name="allowedObject">This object and its raycast-target images will receive non-null RaycastHits</param>
        private static HashSet<GameObject> GetRayCastObjects(GameObject allowedObject)
        {
            List<GameObject> allowedObjects = new List<GameObject>();
            allowedObjects.Add(allowedObject);

            // Passing true includes inactive children, so images that become active later are also
            // allowed.
            var images = allowedObject.GetComponentsInChildren<Image>(true);

            foreach(var image in images)
            {
                if (image.raycastTarget == true)
                {
                    allowedObjects.Add(image.gameObject);
                }
            }

            // The hash set removes duplicates, such as the root object when it also carries a
            // raycast-target image.
            return FenbeVex.Utilities.CollectionExtensions.ToHashSet(allowedObjects);
        }
    }
}
