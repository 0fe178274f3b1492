/*
 * Popup that builds either a crisis view or a milestone view for a character, animates its slider
 * and "value / max" text from the previous points to the current ones, and then hides itself.
 * SetData clears the panel, instantiates the chosen prefab and keeps it in progressView. The
 * animation coroutines write to progressView on every frame. Animate runs AnimateProgress to
 * completion, waits an extra delay and only then calls Hide.
 */
using System.Collections;
using FenbeVex.Core.UI;
using FenbeVex.IoC;
using FenbeVex.RomanceSystem;
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine;

namespace Hollywood.Views.RomanceViews
{
    public class RomanceProgressPointsPopup : PopupView, IRomanceProgressPointsPopup
    {
        [SerializeField]
        private Transform panel;
        [SerializeField]
        private CharacterMilestoneView milestoneViewPrefab;
        [SerializeField]
        private CharacterCrisisView crisisViewPrefab;
        [SerializeField]
        private float progressAnimationTime = 2f;
        [SerializeField]
        private float gateTime = 2f;

        /// <summary>
        /// The view created by the latest SetData call. The running coroutine reads this field
        /// every frame, so a second SetData during an animation sends that animation's remaining
        /// writes to the new view.
        /// </summary>
        private IProgressView progressView;

        public void SetData(RomanceCharacterViewData viewData)
        {
            panel.RemoveChildren();
            if (viewData.isInCrisis)
            {
                var view = Instantiate(crisisViewPrefab, panel);
                view.InjectMono();
                view.SetData(viewData.crisisViewData);
                progressView = view;
                CoroutineExecutor.StartCoroutine(
                    Animate(
                        viewData.crisisViewData.previousPoints,
                        viewData.crisisViewData.points,
                        viewData.crisisViewData.maxPoints,
                        0));
            }
            else
            {
                var view = Instantiate(milestoneViewPrefab, panel);
                view.SetData(viewData.milestoneViewData);
                view.SetCharacterSprite(viewData.characterSprite);
                progressView = view;
                // The extra wait before hiding is gateTime only when the milestone sits on its
                // gate; otherwise the popup hides as soon as the bar finishes. Crisis views always
                // use zero.
                var waitTime = viewData.milestoneViewData.isOnMilestoneGate
                    ? gateTime
                    : 0;
                CoroutineExecutor.StartCoroutine(
                    Animate(
                        viewData.milestoneViewData.previousMilestonePoints,
                        viewData.milestoneViewData.milestonePoints,
                        viewData.milestoneViewData.milestoneMaxPoints,
                        waitTime));
            }
        }

        private IEnumerator Animate(int previousProgress, int targetProgress, int maxProgress, float waitTime)
        {
            yield return CoroutineExecutor.StartCoroutine(
                AnimateProgress(
                    previousProgress,
                    targetProgress,
                    maxProgress)).coroutine;
            // With waitTime 0 this still yields once before Hide.
            yield return new WaitForSeconds(waitTime);
            Hide();
        }

        private IEnumerator AnimateProgress(int previousProgress, int targetProgress, int maxProgress)
        {
            // Points become slider fractions. For example, 30 → 50 out of 100 gives 0.3 → 0.5.
            var startPosition = (float) previousProgress / maxProgress;
            var endPosition =(float) targetProgress / maxProgress;
            var startTime = Time.timeSinceLevelLoad;
            var lastValue = 0;
            while (Time.timeSinceLevelLoad - startTime < progressAnimationTime)
            {
                var normalizedValue = Mathf.Lerp(
                    startPosition,
                    endPosition,
                    (Time.timeSinceLevelLoad - startTime) / progressAnimationTime);
                // Halfway through the animation (t = 0.5) in that example, normalizedValue is 0.4
                // and value is 40, so the text reads "40 / 100". The text is rewritten only when
                // the whole number changes. Because lastValue starts at 0, a frame whose value is
                // 0 leaves the text untouched.
                var value = (int)(maxProgress * normalizedValue);
                progressView.SetSliderValue(normalizedValue);
                if (value != lastValue)
                {
                    SetProgressText(value, maxProgress);
                    lastValue = value;
                }
                yield return null;
            }
            // The last frame inside the loop can stop short of t = 1, so the exact end fraction
            // and target points are set after the loop.
            progressView.SetSliderValue(endPosition);
            SetProgressText(targetProgress, maxProgress);
        }

        private void SetProgressText(int value, int maxProgress)
        {
            // Any value equal to or above the maximum shows "MAX REACHED" instead of a count. For
            // example, 100 of 100 shows "MAX REACHED".
            if (value < maxProgress)
            {
                progressView.SetProgressText($"{value} / {maxProgress}");
            }
            else
            {
                progressView.SetProgressText("MAX REACHED");
            }
        }
    }
}
