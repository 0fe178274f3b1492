/*
 * Drives show and hide through an Animator's isVisible bool. playShowAnimation animates the
 * change, and ShowOrHideNotAnimated jumps straight to the end pose with the animator disabled. The
 * public handler methods, when called, re-raise onAnimationProgress and onFinish.
 * playShowAnimation can attach a one-shot callback to the next progress event.
 */
using System;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.UI
{
    /**
	 * @brief AnimatedView requires UnityEngine.Animator component with a state machine
	 * with following structure:
	 * <ul>
	 * <li>Parameter: "isVisible" -- bool type,</li>
	 * <li>"VisibleState" -- Animation state with any animation for visible view.</li>
	 * </ul>
	 */
    [RequireComponent(typeof(Animator))]
    internal class AnimatedView : MonoBehaviour
    {
        private const string IsVisibleKey = "isVisible";

        [SerializeField]
        private Animator animator;

        /// <summary>
        /// One-shot subscription: on the first onAnimationProgress it unsubscribes itself and then
        /// invokes the callback, so each callback runs at most once.
        /// </summary>
        private class CaptureAnimationProgress
        {
            AnimatedView _parent;
            Action _callback;
            float _expectedProgress;

            public CaptureAnimationProgress(AnimatedView parent, Action callback)
            {
                _parent = parent;
                _callback = callback;
                parent.onAnimationProgress += onAnimationProgressHandler;
            }

            void onAnimationProgressHandler()
            {
                _parent.onAnimationProgress -= onAnimationProgressHandler;
                _callback.Dispatch();
            }
        }

        public event Action onAnimationProgress;
        public event Action onFinish;

        public bool IsShown
        {
            // Reads the parameter value rather than which animation state is currently playing.
            get { return animator.GetBool(IsVisibleKey); }
        }

        private void Awake()
        {
            if (animator == null)
            {
                // Falls back to the Animator on this object when the serialized field is empty;
                // RequireComponent ensures that one exists.
                animator = GetComponent<Animator>();
            }
        }

        public void SetTrigger(string value)
        {
            animator.SetTrigger(value);
        }

        public void playShowAnimation(bool show = true, Action onProgress = null)
        {
            var currentBoolVisible = animator.GetBool(IsVisibleKey);
            if (currentBoolVisible == show)
            {
                // When the bool already matches, nothing happens, and onProgress is not registered
                // either.
                return;
            }

            // Re-enabled because ShowOrHideNotAnimated leaves the animator disabled.
            animator.enabled = true;
            animator.SetBool(IsVisibleKey, show);

            if (show)
            {
                animator.Play("VisibleState");
            }

            if (null != onProgress)
            {
                // Use this object to unsubscribe from onAnimationProgress event if it's never dispatched.
                new CaptureAnimationProgress(this, onProgress);
            }
        }

        public void ShowOrHideNotAnimated(bool visibleValue)
        {
            animator.enabled = false;
            animator.SetBool(IsVisibleKey, visibleValue);

            var animatorStateInfo = animator.GetCurrentAnimatorStateInfo(0);

            var visibleToNormalizeTime = visibleValue ? 1 : 0;
            // Replays the current state at normalized time 1 for visible or 0 for hidden. With the
            // animator disabled, the pose stays there.
            animator.Play(animatorStateInfo.fullPathHash, 0, visibleToNormalizeTime);
        }

        public void onAnimationProgressHandler()
        {
            onAnimationProgress.Dispatch();
        }

        public void onAnimationFinishHandler()
        {
            onFinish.Dispatch();
        }
    }
}
