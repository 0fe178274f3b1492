/*
 * Implements ITimeProvider for editor use, reading the system UTC clock outside play mode and
 * UnbiasedTime while playing. Timestamps are shifted only by the hour, minute and second offsets
 * given to SetTimeOffset. Update and LateUpdate do nothing and no code here raises the three
 * events, so timers subscribed to it get only the immediate call they make themselves.
 * CreateTimeoutTask is not supported.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

namespace FenbeVex.Utilities.TimeUtils
{
    public class UnityEditorTimeProvider : ITimeProvider
    {
        Stopwatch stopwatch;

        static readonly DateTime epochStart;

        public DateTime Now
        {
            get
            {
                if (Application.isPlaying)
                {
                    return UnbiasedTime.UtcNow;
                }

                return DateTime.UtcNow;


            }
        }

        /// <summary>
        /// Only stored; Timestamp here does not read it.
        /// </summary>
        public TimeProviderModel Model { get; set; }

        public Stopwatch Stopwatch
        {
            get
            {
                // Created lazily on first access and then reused.
                stopwatch = stopwatch ?? new Stopwatch();
                return stopwatch;
            }
        }

        public void LogTime(string name)
        {
        }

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

        event Action<float> onLateTickUpdate;
        public event Action<float> OnLateTickUpdate
        {
            add {
                // Contains compares delegates by target and method, so a repeated subscription of
                // the same handler is ignored.
                if(tickLateUpdateDelegates.Contains(value) == false)
                {
                    onLateTickUpdate += value;
                    tickLateUpdateDelegates.Add(value);
                }
            }

            remove
            {
                onLateTickUpdate -= value;

                if(tickLateUpdateDelegates.Contains(value))
                {
                    tickLateUpdateDelegates.Remove(value);
                }
            }
        }

        List<Action<float>> tickLateUpdateDelegates = new List<Action<float>>();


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
        private float TimeInterval;

        public int Timestamp
        {
            get
            {
                // Example: SetTimeOffset(1, 30, 0) adds 5400 seconds. Unlike TimeProvider, no day,
                // week or month offsets apply.
                int serverTimeOffsetSeconds = secOffset + minOffset * 60 + hourOffset * 60 * 60;
                var result = TimeUtilities.ToTimestamp(Now, serverTimeOffsetSeconds);
                return result;
            }
        }

        private int hourOffset;
        private int minOffset;
        private int secOffset;

        /// <summary>
        /// Replaces all three offsets together, and each starts at 0 until this is called.
        /// </summary>
        public void SetTimeOffset(int hours, int min, int sec)
        {
            hourOffset = hours;
            minOffset = min;
            secOffset = sec;
        }

        /// <summary>
        /// Same clamping as TimeProvider: startedAt 1000, 60 seconds and a timestamp of 1070 give
        /// 0.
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
            // Timeouts are unavailable with this provider, and every call throws.
            throw new NotSupportedException();
        }

        public void Update()
        {
        }

        public void LateUpdate()
        {
        }
    }
}
