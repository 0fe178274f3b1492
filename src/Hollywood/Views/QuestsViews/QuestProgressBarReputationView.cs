/*
 * Drives a quest progress slider and percent label, with star thresholds that feed an animator.
 * Assigning Progress rounds it up to a whole percent and ignores a value equal to the one already
 * shown. Outside skip mode, it counts the stars reached and sets the label colour and fill sprite.
 * It then tweens the shown value from lastProgress to the target through SetProgress2, which
 * writes the text and slider and records lastProgress. lastProgress is the shared state: -1 means
 * nothing has been shown yet, and Reset puts it back to -1.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using FenbeVex.UI;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.QuestEngine.Models;
using FenbeVex.IoC;
using FenbeVex.Utilities;
using FenbeVex.Utilities.Tweening;

namespace Hollywood.Views.QuestsViews
{
    public class QuestProgressBarReputationView : UIView
    {
        [Header("UI")]
        [SerializeField]
        private Slider slider;
        [SerializeField]
        private StandardText progressText;
        [SerializeField]
        private Image fillImage;

        /// <summary>
        /// Each Points value is a percent threshold (0–100); the fill sprite is chosen against the
        /// first entry's Points.
        /// </summary>
        public StarInformation[] stars;
        public Animator starsAnimator;

        [Header("Colors")]
        [SerializeField]
        private Sprite progressWithZeroStars;
        [SerializeField]
        private Sprite progressWithStars;
        [SerializeField]
        private Color regularFontColor = new Color(100, 108, 119);
        [SerializeField]
        private Color hundredPercentColor = new Color(255, 202, 0);

        [Inject]
        private GlobalViewModel globalViewModel;

        [Inject]
        private ITween tween;

        /// <summary>
        /// The getter returns the slider's 0–1 value, which during a tween is the intermediate
        /// value rather than the last target.
        /// </summary>
        public float Progress
        {
            get
            {
                return slider.value;
            }
            set
            {
                SetProgress(value);
            }
        }
        /// <summary>
        /// The -1 sentinel keeps the first assignment, even of 0, from being dropped as a repeat.
        /// </summary>
        private int lastProgress = -1;
        /// <summary>
        /// Seconds used for the slider tween when there is no stars animator.
        /// </summary>
        private float sliderMoveDuration = 1;

        /// <summary>
        /// When set, the animator path skips the tween and shows the value at once.
        /// </summary>
        public bool noTween;

        /// <summary>
        /// Rebind returns the animator to its default state. Assigning Progress = 0 shows 0% at
        /// once unless skip mode is on. The slider and lastProgress are then forced directly, so
        /// the next assignment is never treated as a repeat.
        /// </summary>
        public void Reset()
        {
            if (starsAnimator != null)
            {
                starsAnimator.Rebind();
            }

            Progress = 0f;
            slider.value = 0;
            lastProgress = -1;
        }

        private void SetProgress(float value)
        {
            // For example, 0.421 becomes 42.1 and rounds up to 43; inputs above 1 clamp to 100 and
            // negatives clamp to 0.
            int progress = (int)Mathf.Ceil(value * 100);
            progress = Mathf.Clamp(progress, 0, 100);

            // lastProgress also changes on every tween step, so this compares against the value
            // currently on screen.
            if (progress == lastProgress)
            {
                return;
            }

            // In skip mode, or with no stars array, nothing on screen changes, not even the label.
            if (!globalViewModel.SkipModeEnabled && stars != null)
            {
                UpdateStars(progress);
                UpdateProgressColor(progress);
            }
        }

        private void UpdateStars(int progress)
        {
            // Zero is written straight away, with no tween and no animator change.
            if (progress == 0)
            {
                SetProgress2(progress);
                return;
            }
            // Counts the thresholds reached; with Points 30, 60 and 90, a progress of 65 gives 2.
            int number = 0;
            foreach (StarInformation star in stars)
            {
                if (star != null)
                {
                    if (progress >= star.Points)
                    {
                        number++;
                    }
                }
            }

            var target = progress;
            float time = 0;
            var actual = lastProgress;
            if (starsAnimator != null)
            {
                var allAnimations = starsAnimator.runtimeAnimatorController.animationClips;

                if (!noTween)
                {
                    // The tween lasts as long as the appearance clips of the reached stars
                    // combined; two stars with 0.5 s clips give 1 s. Each clip must exist under
                    // the name built here.
                    for (int i = 0; i < number; i++)
                    {
                        var animName = "3StarAnimatonAppearanceStar" + (i + 1);
                        var animState = allAnimations.Find(x => x.name == animName);
                        time += animState.length;
                    }
                }
                else
                {
                    time = 0;
                }

                // The animator reads the "Stars" integer to decide which stars to show.
                starsAnimator.SetInteger("Stars", number);
            }
            else
            {
                time = this.sliderMoveDuration;
            }

            // Time is 0 when noTween is set, or when an animator exists but no star is reached;
            // the value is then written immediately.
            if (time > 0)
            {
                // Each tween step calls SetProgress2 with an intermediate value between the last
                // shown percent and the target.
                tween.Move(new[] { new TweenTask(actual, target, x => SetProgress2(x)) }, time, TweenType.clamp);
            }
            else
            {
                SetProgress2(progress);
            }
        }
        /// <summary>
        /// Truncates for the label, maps 0–100 onto the slider's 0–1 range, and records the shown
        /// value for the repeat check.
        /// </summary>
        private void SetProgress2(float progress)
        {
            var tempValue = (int)progress;
            progressText.text = string.Format(@"{0}%", tempValue);
            slider.value = progress / 100;
            lastProgress = (int)progress;
        }

        private void UpdateProgressColor(int progress)
        {
            // The special colour appears only at exactly 100.
            progressText.color = progress == 100 ? hundredPercentColor : regularFontColor;
            // The sprite swap needs both sprites and at least one star.
            if (progressWithZeroStars == null || progressWithStars == null || stars == null || stars.Length == 0)
            {
                return;
            }

            // Below the first star's threshold, the zero-stars sprite is used.
            var sprite = progress < stars[0].Points ? progressWithZeroStars : progressWithStars;
            fillImage.sprite = sprite;
        }

        [Serializable]
        public class StarInformation
        {
            public GameObject Star;

            public int Points;
        }
    }
}
