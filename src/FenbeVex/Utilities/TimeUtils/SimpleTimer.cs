/*
 * Counts down seconds on ITimeProvider's per-second event and reports progress and completion
 * through its two events. A start records the provider's current timestamp and the duration,
 * subscribes TickEventHandler and runs it once at once, so the first ProgressEvent needs no wait.
 * Each tick recomputes the remaining time from the timestamp instead of counting ticks.
 */
using System;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;

namespace FenbeVex.Utilities.TimeUtils
{
    public interface ISimpleTimer
    {
        event Action CompleteEvent;
        event Action<float, int> ProgressEvent;

        bool IsRunning { get; }

        void StartTimer(int startedAt, int timeInSeconds);

        void StartTimer(int time);

        void StartTimerFromDuration(int durationInSeconds);

        void StopTimer();
    }

    public class SimpleTimer : Injectable, IUtility, ISimpleTimer
    {
        [Inject] ITimeProvider timeProvider;

        bool isRunning;
        int startTime;
        int durationInSeconds;

        public event Action CompleteEvent;
        public event Action<float, int> ProgressEvent;

        public bool IsRunning => isRunning;

        public void StartTimer(int startedAt, int timeInSeconds)
        {

            // Turns the time still left from startedAt into a fresh duration from now, and a
            // remainder of 0 completes on the first tick.
            StartTimerFromDuration(timeProvider.GetTimeLeft(startedAt, timeInSeconds));
        }

        /// <summary>
        /// time is an absolute timestamp, and if it is not in the future the timer does not start
        /// and no event fires.
        /// </summary>
        public void StartTimer(int time)
        {
            int ts = timeProvider.Timestamp;
            if(time > ts)
            {
                StartTimerFromDuration(time - ts);
            }
        }

        public void StartTimerFromDuration(int durationInSeconds)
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
        }

        private void TickEventHandler(float e)
        {
            int timeLeft = timeProvider.GetTimeLeft(startTime, durationInSeconds);

            if (ProgressEvent != null)
            {
                // Example: duration 60 with 15 left gives 0.75, and the final tick reports 1 and 0
                // before completing.
                var progress = 1f - (float)timeLeft / durationInSeconds;
                ProgressEvent.Dispatch(progress, timeLeft);
            }

            if (timeLeft == 0)
            {
                // Unsubscribes before raising CompleteEvent, so a handler may start the timer
                // again.
                StopTimer();
                if (CompleteEvent != null)
                {
                    CompleteEvent.Dispatch();
                }
            }
        }
    }
}
