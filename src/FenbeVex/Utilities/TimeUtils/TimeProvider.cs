/*
 * Supplies the app's clock: a UTC timestamp shifted by TimeProviderModel offsets, remaining-time
 * calculations, timeout tasks, and per-frame, late-frame and per-second events. Whatever owns this
 * object must call Update and LateUpdate each frame, because the three events are raised only from
 * them. Each event keeps a list beside its delegate, so the same handler added twice is subscribed
 * once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using FenbeVex.IoC;
using UnityEngine;

namespace FenbeVex.Utilities.TimeUtils
{
    public class TimeProvider : Injectable, ITimeProvider
    {
        long elapsedMilliseconds;
        Stopwatch stopwatch;
        TimeProviderModel model;
        static readonly DateTime epochStart;
        public TimeProviderModel Model
        {
            get
            {
                // Resolved from the container on first access unless a model was assigned through
                // the setter.
                if (model == null)
                {
                    model = this.Resolve<TimeProviderModel>();
                }

                return model;
            }

            set
            {
                model = value;
            }
        }

        public void LogTime(string name)
        {
        }

        public DateTime Now
        {
            get
            {
                return UnbiasedTime.UtcNow;
            }
        }

        public Stopwatch Stopwatch
        {
            get
            {
                if (stopwatch == null)
                {
                    stopwatch = new Stopwatch();
                }
                return stopwatch;
            }
        }

        private float TimeInterval;
        event Action<float> onLateTickUpdate;
        public event Action<float> OnLateTickUpdate
        {
            add
            {
                // Delegates compare by target and method, so a handler made again from the same
                // method on the same object is recognised and not added a second time.
                if(tickLateUpdateDelegates.Contains(value) == false)
                {
                    onLateTickUpdate += value;
                    tickLateUpdateDelegates.Add(value);
                }
            }

            remove
            {
                // Removing a handler that is not subscribed leaves the delegate unchanged.
                onLateTickUpdate -= value;
                if(tickLateUpdateDelegates.Contains(value))
                {
                    tickLateUpdateDelegates.Remove(value);
                }
            }
        }
        
        List<Action<float>> tickLateUpdateDelegates = new List<Action<float>>();

        event Action<float> onTickUpdate;
        public event Action<float> OnTickUpdate
        {
            add
            {
                if (tickUpdateDelegates.Contains(value) == false)
                {
                    onTickUpdate += value;
                    tickUpdateDelegates.Add(value);
                }
            }

            remove
            {
                onTickUpdate -= value;
                if (tickUpdateDelegates.Contains(value))
                {
                    tickUpdateDelegates.Remove(value);
                }
            }
        }
        List<Action<float>> tickUpdateDelegates = new List<Action<float>>();

        event Action<float> onSecondUpdate;
        public event Action<float> OnSecondUpdate
        {
            add
            {
                if (secondUpdateDelegates.Contains(value) == false)
                {
                    onSecondUpdate += value;
                    secondUpdateDelegates.Add(value);
                }
            }

            remove
            {
                onSecondUpdate -= value;
                if (secondUpdateDelegates.Contains(value))
                {
                    secondUpdateDelegates.Remove(value);
                }
            }
        }
        List<Action<float>> secondUpdateDelegates = new List<Action<float>>();

        public int Timestamp
        {
            get
            {
                // Months count as 30 days and weeks as 7. For example, HourOffset 1 and MinOffset
                // 30 add 5400 seconds. The model is read on every call, so offset changes take
                // effect at once.
                int serverTimeOffsetSeconds = Model.SecOffset + Model.MinOffset * 60 + Model.HourOffset * 60 * 60 + Model.DaysOffset * 24 * 60 * 60 + Model.WeeksOffset * 7 * 24 * 60 * 60 + Model.MonthsOffset * 30 * 24 * 60 * 60;
                var result = TimeUtilities.ToTimestamp(Now, serverTimeOffsetSeconds);
                return result;
            }
        }

        /// <summary>
        /// Example: startedAt 1000, timeInSeconds 60 and a timestamp of 1045 give 15. At 1060 or
        /// later the result is clamped to 0, and a non-positive duration also gives 0.
        /// </summary>
        public int GetTimeLeft(int startedAt, int timeInSeconds)
        {
            if (timeInSeconds > 0)
            {
                var timestamp = Timestamp;
                var deltaTime = timestamp - startedAt;
                var timeLeft = timeInSeconds - deltaTime;
                return timeLeft <= 0 ? 0 : timeLeft;
            }
            else
            {
                return 0;
            }
        }

        public ITimeoutTask CreateTimeoutTask(int timeoutInMilliseconds, Action onTimeout)
        {
            return new TimeoutTask(this, timeoutInMilliseconds, onTimeout);
        }

        public void Update()
        {
            float deltaTime = Time.deltaTime;
            
            onTickUpdate.Dispatch(deltaTime);

            // Frame times accumulate until at least a second has passed, and the event carries the
            // total. For example, 0.6 + 0.6 fires with 1.2, and resetting to 0 discards the extra
            // 0.2.
            this.TimeInterval += deltaTime;
            if (this.TimeInterval >= 1)
            {
                onSecondUpdate.Dispatch(this.TimeInterval);
                this.TimeInterval = 0;
            }
        }

        public void LateUpdate()
        {
            float deltaTime = Time.deltaTime;

            onLateTickUpdate.Dispatch(deltaTime);
        }
    }
}
