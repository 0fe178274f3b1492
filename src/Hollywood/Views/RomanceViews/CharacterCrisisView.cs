/*
 * Shows a crisis's point progress as a text and a slider, and counts down its remaining time with
 * an injected timer. SetData stores the data, then fills the progress readout and restarts the
 * countdown. While the timer runs, each progress event rewrites the timer label, and completion
 * hides it. Every start first stops the timer and removes both handlers, so repeated SetData calls
 * never leave duplicate subscriptions on the shared timer.
 */
using FenbeVex.Core.UI;
using FenbeVex.IoC;
using FenbeVex.RomanceSystem;
using FenbeVex.UI;
using FenbeVex.Utilities.TimeUtils;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.RomanceViews
{
    public class CharacterCrisisView : UIView, IProgressView
    {
        [SerializeField] private StandardText progressText;
        [SerializeField] private Slider slider;
        [SerializeField] private StandardText timerText;

        [Inject]
        private ISimpleTimer timer;
        [Inject]
        private ITimeFormatter timeFormatter;

        private RomanceCharacterCrisisViewData viewData;

        public void SetData(RomanceCharacterCrisisViewData viewData)
        {
            this.viewData = viewData;
            InitPoints();
            InitTimer();
        }

        public void SetProgressText(string value)
        {
            progressText.text = value;
        }

        public void SetSliderValue(float value)
        {
            slider.normalizedValue = value;
        }

        private void InitPoints()
        {
            SetProgressText(viewData.progressText);
            // The float cast avoids integer division: 3 of 10 points gives 0.3 rather than 0.
            var progress = viewData.points / (float)viewData.maxPoints;
            SetSliderValue(progress);
        }

        private void InitTimer()
        {
            // Stopping and unsubscribing first matters because the timer is injected and reused;
            // without it a second SetData would add the handlers again and each tick would run
            // them twice.
            StopTimer();

            var timeLeft = viewData.timeSecLeft;

            if (timeLeft > 0)
            {
                SetTimerActive(true);

                timer.ProgressEvent += TimerProgressEventHandler;
                timer.CompleteEvent += TimerComplete;
                timer.StartTimerFromDuration(timeLeft);
            }
            else
            {
                // With zero or negative time left no timer is started and the label is hidden at
                // once through the same path as a normal finish.
                TimerComplete();
            }
        }

        private void StopTimer()
        {
            timer.StopTimer();
            timer.ProgressEvent -= TimerProgressEventHandler;
            timer.CompleteEvent -= TimerComplete;
        }

        private void SetTimerActive(bool value)
        {
            timerText.gameObject.SetActive(value);
        }

        #region Handlers

        private void TimerComplete()
        {
            SetTimerActive(false);
        }

        private void TimerProgressEventHandler(float progress, int timeLeft)
        {
            timerText.text = timeFormatter.formatTime(timeLeft, true);
        }

        #endregion
    }
}
