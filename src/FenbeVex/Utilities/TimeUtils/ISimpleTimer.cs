/*
 * Timer utility that raises a progress event with a float and an int, and a completion event. It
 * can start from a start time plus a duration, from a duration alone, or from a single time value.
 */
using System;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;

namespace FenbeVex.Utilities.TimeUtils
{
    public interface ISimpleTimer : Injectable, IUtility
    {
        event Action<float, int> ProgressEvent;
        event Action CompleteEvent;
        bool IsRunning { get; }

        void StartTimer(int startedAt, int timeInSeconds);
        void StartTimerFromDuration(int durationInSeconds);
        void StartTimer(int time);
        void StopTimer();
    }
}
