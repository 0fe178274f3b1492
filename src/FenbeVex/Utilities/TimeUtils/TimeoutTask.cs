/*
 * Calls an action once a deadline on the local system clock has passed, checking it on every
 * OnTickUpdate of the given time provider. The handler unsubscribes before invoking onTimeout, so
 * it fires at most once, and calling Stop earlier cancels it.
 */
using System;

namespace FenbeVex.Utilities.TimeUtils
{
    public interface ITimeoutTask
    {
        bool Finished { get; }
        void Stop();
    }

    class TimeoutTask : ITimeoutTask
    {
        ITimeProvider timeProvider;
        Action onTimeout;
        DateTime deadline;

        public TimeoutTask(ITimeProvider timeProvider, int timeoutInMilliseconds, Action onTimeout)
        {
            this.timeProvider = timeProvider;
            this.onTimeout = onTimeout;
            this.deadline = DateTime.Now.AddMilliseconds(timeoutInMilliseconds);
            timeProvider.OnTickUpdate += OnTickUpdate;
        }

        public bool Finished
        {
            get { return DateTime.Now >= deadline; }
        }

        public void Stop()
        {
            timeProvider.OnTickUpdate -= OnTickUpdate;
        }

        void OnTickUpdate(float a)
        {
            if (this.Finished)
            {
                this.Stop();
                this.onTimeout.Dispatch();
            }
        }
    }
}
