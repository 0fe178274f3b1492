/*
 * Execution popup for a career job: a button click raises OnExecutionStart once, and when the
 * animator reaches its Done state OnExecutionDone is raised once. Update polls animator layer 0
 * every frame for that state. PlayExecutionAnimation starts the Execution clip that is expected to
 * end there.
 */
using FenbeVex.UI;
using FenbeVex.Utilities;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.CareerViews
{
    public class CareerExecutionTaskView : PopupView
    {
        [SerializeField] private Button executionButton;
        [SerializeField] private FenbeVex.UI.StandardText JobTitle;
        [SerializeField] private FenbeVex.UI.StandardText JobDescription;
        [SerializeField] private Animator animator;

        public event Action OnExecutionStart;
        public event Action OnExecutionDone;

        private bool done;

        public override void Init()
        {
            // Returns early if already initialised so that a second Init does not add a second
            // click listener.
            if (Inited) return;
            base.Init();

            executionButton.onClick.AddListener(OnButtonClick);
        }

        public void SetJobTitle(string text)
        {
            // The text fields can be left unset in the prefab, and a missing field is skipped.
            if (JobTitle == null)
                return;
            JobTitle.TextKey = text;
        }

        public void SetJobDescription(string text)
        {
            if (JobDescription == null)
                return;
            JobDescription.TextKey = text;
        }

        public void PlayExecutionAnimation()
        {
            animator.Play("Execution");
        }

        private void OnButtonClick()
        {
            // All listeners are removed before the start event is raised, so the button can start
            // the execution only once.
            executionButton.onClick.RemoveAllListeners();
            OnExecutionStart.Dispatch();
        }

        private void Update()
        {
            // done is never cleared, so the done event fires once for this view.
            if (done) return;
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("Done"))
            {
                done = true;
                OnExecutionDone.Dispatch();
            }
        }

        protected override void OnDestroy()
        {
            executionButton.onClick.RemoveAllListeners();

            // Subscribers are dropped so none is held or called after the view is destroyed.
            OnExecutionStart = null;
            OnExecutionDone = null;
            base.OnDestroy();
        }
    }
}
