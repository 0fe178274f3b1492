/*
 * Slide-in bar showing a character icon, a level and "value / max" experience progress.
 * SetProgress sets the bar and text at once. AnimateTo runs a coroutine that moves from the stored
 * current value to a target over progressAnimationTime seconds, and StopAnimation cuts that run
 * short so it snaps to the target. Hide plays the AnimatedView hide animation when one is
 * attached.
 */
using System.Collections;
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Hollywood.Views.Relationship
{
    public class RelationshipProgressView : UIView
    {
        public Sprite CharacterIcon
        {
            get { return characterImage.sprite; }
            set { characterImage.sprite = value; }
        }

        public int Level
        {
            // Reads the level back by parsing the displayed text, so it throws if that text is not
            // an integer.
            get { return int.Parse(characterLevel.text); }
            set { characterLevel.text = value.ToString(); }
        }

        [SerializeField] Image characterImage;
        [SerializeField] StandardText characterLevel;

        [SerializeField] Slider experienceProgress;
        [SerializeField] StandardText progressText;

        [SerializeField] float progressAnimationTime;

        private int currentValue;
        private int maxValue;
        private bool stopAnimation;

        /// <summary>
        /// Subscriptions go to the onClick of the first Button found among the children at each add
        /// or remove.
        /// </summary>
        public event UnityAction OnDismissClick
        {
            add
            {
                GetComponentInChildren<Button>().onClick.AddListener(value);
            }

            remove
            {
                GetComponentInChildren<Button>().onClick.RemoveListener(value);
            }
        }

        public void SetProgress(int maxValue, int value)
        {
            currentValue = value;
            this.maxValue = maxValue;
            progressText.text = string.Format("{0} / {1}", value, maxValue);
            // Float division: 30 of 120 gives 0.25; a maxValue of 0 yields NaN or infinity rather
            // than an exception.
            experienceProgress.value = (float)value / (float)maxValue;
            SetProgressText(value);
        }

        public Coroutine AnimateTo(int value)
        {
            return StartCoroutine(AnimateProgress(value));
        }

        public void StopAnimation()
        {
            stopAnimation = true;
        }

        public override void Hide()
        {
            var animatedView = this.As<AnimatedView>();

            if (animatedView != null)
            {
                animatedView.playShowAnimation(false, base.Hide);
            }
            else
            {
                base.Hide();
            }
        }

        private void SetProgressText(int value)
        {
            progressText.text = string.Format("{0} / {1}", value, maxValue);
        }

        private IEnumerator AnimateProgress(int targetProgress)
        {
            // For current 30, target 90 and max 120 the bar runs from 0.25 to 0.75; halfway
            // through the time it shows 0.5 and the text "60 / 120".
            var startPosition = (float)currentValue / (float)maxValue;
            var endPosition = (float)targetProgress / (float)maxValue;

            var startTime = Time.timeSinceLevelLoad;
            var lastValue = 0;

            // Cleared at the start, so a StopAnimation issued before this call does not cancel the
            // new run.
            stopAnimation = false;
            while (!stopAnimation && Time.timeSinceLevelLoad - startTime < progressAnimationTime)
            {
                var normalizedValue = Mathf.Lerp(startPosition, endPosition,
                    (Time.timeSinceLevelLoad - startTime) / progressAnimationTime);
                var value = (int)(maxValue * normalizedValue);

                experienceProgress.normalizedValue = normalizedValue;

                if (value != lastValue)
                {
                    SetProgressText(value);
                    lastValue = value;
                }

                yield return null;
            }

            // After timing out or being stopped, the bar snaps to the target and currentValue is
            // stored so the next AnimateTo starts there.
            experienceProgress.normalizedValue = endPosition;
            currentValue = targetProgress;
            SetProgressText(targetProgress);
        }
    }
}
