/*
 * Wraps an Action as an ITask that runs the action when Execute is called and then notifies its
 * OnFinish callbacks with itself.
 */
using System;
using FenbeVex.Patterns;

namespace FenbeVex.Core.Tasks
{
    public class Task : ITask
    {
        private Action taskAction;
        private Action<ITask> onFinish;

        public Task(Action taskAction)
        {
            this.taskAction = taskAction;
        }

        public bool Finished { get; private set; }
        public Exception InternalException { get; private set; }

        public void Execute()
        {
            try
            {
                taskAction();
            }
            catch (Exception e)
            {
                // Exceptions are stored, not rethrown, so Finished is still set and callbacks
                // still run; callers read InternalException to detect failure.
                InternalException = e;
            }

            Finished = true;

            if (onFinish != null)
            {
                onFinish(this);
                onFinish = null;
            }
        }

        public ITask OnFinish(Action<ITask> onFinish)
        {
            // A callback registered after completion runs at once on the caller's thread and is
            // not stored; earlier ones combine via += and are cleared after firing.
            if (Finished)
            {
                onFinish(this);
                return this;
            }

            this.onFinish += onFinish;

            return this;
        }
    }

}
