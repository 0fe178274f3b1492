/*
 * FIFO queue of ITask objects that subclasses drain one at a time through ExecuteNextTask. Add
 * only enqueues. AddSync enqueues and then blocks the calling thread until the draining code has
 * executed that exact task; syncTaskLock lets only one AddSync wait at a time.
 */
using System.Collections.Generic;
using System.Threading;
using FenbeVex.Patterns;

namespace FenbeVex.Core.Tasks
{
    public class TaskQueue : ITaskQueue
    {
        private Queue<ITask> queue = new Queue<ITask>();
        private ITask taskToWait;
        private AutoResetEvent waitTaskEvent = new AutoResetEvent(false);
        private object syncTaskLock = new object();

        public ITaskQueue Add(ITask task)
        {
            lock (queue)
            {
                queue.Enqueue(task);
            }

            return this;
        }

        public ITaskQueue AddSync(ITask task)
        {
            lock (syncTaskLock)
            {
                taskToWait = task;
                waitTaskEvent.Reset();

                lock (queue)
                {
                    queue.Enqueue(task);
                }

                // Must not be called on the thread that drains the queue, because that thread
                // would block here and never reach ExecuteNextTask.
                waitTaskEvent.WaitOne();
            }

            return this;
        }

        protected virtual void ExecuteNextTask()
        {
            // The unlocked count check is a cheap early exit; the count is checked again under the
            // lock because another thread may have dequeued in between.
            if (queue.Count == 0)
                return;

            ITask task;
            lock (queue)
            {
                if (queue.Count == 0)
                    return;

                task = queue.Dequeue();
            }

            task.Execute();

            if (task == taskToWait)
                waitTaskEvent.Set();
        }
    }
}
