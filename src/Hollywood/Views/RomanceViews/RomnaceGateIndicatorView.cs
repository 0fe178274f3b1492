/*
 * Gate marker placed along a slider at a given fraction. It plays "GateReached" or
 * "GateNotReached" according to the slider's progress relative to that fraction.
 */
using FenbeVex.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.RomanceViews
{
    public class RomnaceGateIndicatorView : UIView
    {
        [SerializeField]
        private Animator animator;

        private float gateProgress;

        public void SetGateData(Slider slider, float gatePercentage)
        {
            gateProgress = gatePercentage;
            var rect = transform.GetComponent<RectTransform>();
            var position = rect.anchoredPosition;
            var sliderRect = slider.transform.GetComponent<RectTransform>();
            // The x position is the slider width times the fraction, and y is reset to 0. For
            // example, a 300-wide slider with a 0.6 gate puts the marker at x = 180.
            float width = sliderRect.rect.width * gatePercentage;
            rect.anchoredPosition = new Vector2(width, 0);
            // The current slider value is re-checked at once, so the state is correct without
            // waiting for the next progress update.
            UpdateSliderProgress(slider.value);
        }

        public void UpdateSliderProgress(float progress)
        {
            // Reaching the gate exactly counts as reached. For example, progress 0.6 with a 0.6
            // gate plays "GateReached".
            if (progress >= gateProgress)
            {
                animator.Play("GateReached");
            }
            else
            {
                animator.Play("GateNotReached");
            }
        }
    }
}
