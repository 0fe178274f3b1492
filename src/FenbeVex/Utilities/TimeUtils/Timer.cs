/*
 * Runs a countdown that writes the formatted remaining time into a LocalizationText and can
 * optionally fill a Slider, ticking on the provider's per-second event. Call Init before starting:
 * a tick with time left and a text updates the text, slider and progress callback, and any other
 * tick stops the timer and calls CompleteCallback. StopTimer restores the bare label and fills the
 * slider.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using FenbeVex.Localization;
using FenbeVex.IoC;

namespace FenbeVex.Utilities.TimeUtils
{
    public class Timer : Injectable
    {
        [Inject] ITimeProvider timeProvider;

        LocalizationText timerText;
        Action CompleteCallback;
        Action ProgressCallback;

        bool isRunning;
        int startTime;
        int durationInSeconds;
        Slider progressSlider;
        ITimeFormatter timeFormatter;
        string timerTextLabel = string.Empty;
        public Timer()
        {
            timeFormatter = new TimeFormatter();
        }

        public void Init(LocalizationText timerText, Action completeCallback, string timerTextLabel = "", Action progressCallback = null)
        {
            this.timerText = timerText;
            this.CompleteCallback = completeCallback;
            this.ProgressCallback = progressCallback;
            this.timerTextLabel = timerTextLabel;
            this.timerText.text = timerTextLabel + "";
        }

        public void InitSlider(Slider progressSlider, int max)
        {
            this.progressSlider = progressSlider;
            this.progressSlider.maxValue = max;
            this.progressSlider.minValue = 0;
        }

        public void StartTimer(int startedAt, int timeInSeconds)
        {
            StartTimer(timeProvider.GetTimeLeft(startedAt, timeInSeconds));
        }

        /// <summary>
        /// Unlike SimpleTimer.StartTimer(int), the argument is a duration, not an absolute
        /// timestamp. The handler runs once immediately so the text appears at once.
        /// </summary>
        public void StartTimer(int durationInSeconds)
        {
            isRunning = true;
            startTime = timeProvider.Timestamp;
            this.durationInSeconds = durationInSeconds;
            timeProvider.OnSecondUpdate += TickEventHandler;
            TickEventHandler(0);
        }

        public void StopTimer()
        {
            isRunning = false;
            if (timeProvider != null)
            {
                timeProvider.OnSecondUpdate -= TickEventHandler;
            }
            if (timerText != null)
            {
                timerText.text = timerTextLabel;
            }

            if (progressSlider != null)
            {
                progressSlider.value = progressSlider.maxValue;
            }
        }

        private void TickEventHandler(float e)
        {
            int timeLeft = timeProvider.GetTimeLeft(startTime, durationInSeconds);

            // With no timerText this branch is skipped, so the first tick completes the timer.
            if (timeLeft > 0 && timerText != null)
            {
                var timeStr = timeFormatter.formatTime(timeLeft, false);

                timerText.text = timerTextLabel + timeStr;
                if (progressSlider != null)
                {
                    // With the slider max set to the duration, e.g. 60 with 45 left, the slider
                    // shows 15 elapsed.
                    progressSlider.value = progressSlider.maxValue - timeLeft;
                }
                if (ProgressCallback != null)
                {
                    ProgressCallback.Dispatch();
                }
            }
            else
            {
                StopTimer();
                CompleteCallback.Dispatch();
            }
        }

        public bool IsRunning()
        {
            return isRunning;
        }

        /// <summary>
        /// Stops first, then drops the callback and text, so call Init again before reusing the
        /// timer.
        /// </summary>
        public void Uninit()
        {
            StopTimer();
            CompleteCallback = null;
            timerText = null;
        }
    }
}
