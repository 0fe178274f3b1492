/*
 * Popup that animates a crisis progress bar out of crisis and then swaps to a milestone view.
 * SetData rebuilds both panels, hides the milestone panel and starts a coroutine. The coroutine
 * fills the bar from the previous to the current points over progressAnimationTime seconds. After
 * snapping to the exact end value it waits that long again, shows the milestone panel in place of
 * the crisis panel, then waits once more.
 */
using System.Collections;
using FenbeVex.Configs;
using FenbeVex.Core.UI;
using FenbeVex.IoC;
using FenbeVex.RomanceSystem;
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine;

namespace Hollywood.Views.RomanceViews
{
    public class RomanceOutOfCrisisPopup : PopupView, IRomanceOutOfCrisisPopup
    {
        [SerializeField] Transform milestonePanel;
        [SerializeField] CharacterMilestoneView milestoneViewPrefab;

        [SerializeField] Transform crisisPanel;
        [SerializeField] CharacterCrisisView crisisViewPrefab;

        IProgressView progressView;

        /// <summary>
        /// Seconds, reused for the fill, the pause before the panel swap and the pause after it.
        /// </summary>
        [SerializeField] float progressAnimationTime = 2f;

        public void SetData(RomanceCharacterViewData viewData)
        {
            crisisPanel.RemoveChildren();
            milestonePanel.RemoveChildren();
            
            CharacterCrisisView crisisView = Instantiate(crisisViewPrefab, crisisPanel);
            crisisView.InjectMono();
            crisisView.SetData(viewData.crisisViewData);
            progressView = crisisView;

            CharacterMilestoneView milestoneView = Instantiate(milestoneViewPrefab, milestonePanel);
            milestoneView.SetData(viewData.milestoneViewData);

            milestonePanel.gameObject.SetActive(false);

            CoroutineExecutor.StartCoroutine(AnimateProgress(viewData.crisisViewData.previousPoints, viewData.crisisViewData.points, viewData.crisisViewData.maxPoints));
        }

        private IEnumerator AnimateProgress(int previousProgress, int targetProgress, int maxProgress)
        {
            // With previous 30, points 60 and max 100 the bar runs from 0.3 to 0.6; one second
            // into a two-second run it is 0.45 and the text reads "45 / 100".
            float startPosition = (float) previousProgress / maxProgress;
            float endPosition = (float) targetProgress / maxProgress;
            float startTime = Time.timeSinceLevelLoad;

            // Text is rewritten only when the whole-number value changes; starting at 0 means a
            // first value of 0 sets no text.
            int lastValue = 0;

            while (Time.timeSinceLevelLoad - startTime < progressAnimationTime)
            {
                float normalizedValue = Mathf.Lerp(startPosition, endPosition,
                    (Time.timeSinceLevelLoad - startTime) / progressAnimationTime);
                int value = (int) (maxProgress * normalizedValue);

                progressView.SetSliderValue(normalizedValue);

                if (value != lastValue)
                {
                    SetProgressText(value, maxProgress);
                    lastValue = value;
                }

                yield return null;
            }

            // The last frame can stop short of the end, so the final slider value and text are set
            // exactly here.
            progressView.SetSliderValue(endPosition);
            SetProgressText(targetProgress, maxProgress);

            yield return new WaitForSeconds(progressAnimationTime);

            crisisPanel.gameObject.SetActive(false);
            milestonePanel.gameObject.SetActive(true);

            yield return new WaitForSeconds(progressAnimationTime);
        }

        private void SetProgressText(int value, int maxProgress)
        {
            // At or above the maximum, e.g. 100 of 100, the text switches to a fixed label.
            if (value < maxProgress)
            {
                progressView.SetProgressText(string.Format("{0} / {1}", value, maxProgress));
            }
            else
            {
                progressView.SetProgressText("MAX REACHED");
            }
        }
    }
}
