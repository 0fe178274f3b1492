using System;
using FenbeVex.Utilities;
using FenbeVex.IoC;
using FenbeVex.Patterns;

namespace FenbeVex.Core.Tasks
{
    /// <summary>
    /// Drains one task per tick, so tasks run in order on the thread that ticks the time provider.
    /// </summary>
    public class UITaskQueue : TaskQueue, IDisposable, Injectable, IUITaskQueue
    {
        [Inject]
        private ITimeProvider timeProvider;

        public void Init()
        {
            timeProvider.OnTickUpdate += Update;
        }

        public void Dispose()
        {
            timeProvider.OnTickUpdate -= Update;
        }

        private void Update(float time)
        {
            ExecuteNextTask();
        }
    }
}
