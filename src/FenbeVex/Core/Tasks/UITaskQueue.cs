using System;
using FenbeVex.Utilities;
using FenbeVex.IoC;
using FenbeVex.Patterns;

namespace FenbeVex.Core.Tasks
{
    /// <summary>
    /// Adds a per-tick drain on top of the serial worker, so tasks may run from either source.
    /// </summary>
    public class UITaskQueue : SerialTaskQueue, IDisposable, Injectable, IUITaskQueue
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
