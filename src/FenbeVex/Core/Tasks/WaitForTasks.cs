/*
 * ITask that finishes once every listed task has reported finishing through OnFinish. Execute does
 * nothing, so only the watched tasks drive completion.
 */
using System;
using System.Collections.Generic;
using FenbeVex.Patterns;

namespace FenbeVex.Core.Tasks
{
    public class WaitForTasks : ITask
    {
        private Action<ITask> onFinish;
        private int counter;

        public WaitForTasks(IList<ITask> tasks)
        {
            // Tasks that are already finished call the handler during this loop. An empty list
            // leaves counter at 0 with no handler call, so Finished stays false. With three tasks,
            // the third callback brings counter to 0 and fires onFinish.
            counter = tasks.Count;

            foreach (var task in tasks)
            {
                task.OnFinish(OnTaskFinishedHandler);
            }
        }

        public bool Finished { get; private set; }
        /// <summary>
        /// Always null, because failures of the watched tasks are not collected.
        /// </summary>
        public Exception InternalException { get { return null; } }

        public ITask OnFinish(Action<ITask> onFinish)
        {
            if (Finished)
            {
                onFinish(this);
                return this;
            }

            this.onFinish += onFinish;

            return this;
        }

        private void OnTaskFinishedHandler(ITask task)
        {
            counter--;

            if (counter > 0)
                return;

            Finished = true;

            if (onFinish != null)
            {
                onFinish(this);
                onFinish = null;
            }
        }

        public void Execute()
        {
        }
    }
}
