/*
 * Drains the inherited task queue on its own background thread, running one task and then sleeping
 * 1 ms per loop until Stop clears working. Tasks therefore run off the thread that added them, and
 * Start does nothing while a worker exists.
 */
using System.Threading;
using UnityEngine;

namespace FenbeVex.Core.Tasks
{
    public class SerialTaskQueue : TaskQueue, ISerialTaskQueue
    {
        private const int timeout = 2000;
        private Thread worker;
        private volatile bool working;

        public void Start()
        {
            if (worker != null)
                return;

            working = true;
            worker = new Thread(Routine);
            worker.Start();
        }

        public void Stop()
        {
            working = false;

            // Waits up to 2000 ms for the loop to see working as false, then aborts the thread.
            if (!worker.Join(timeout))
                worker.Abort();

            worker = null;
        }

        private void Routine()
        {
            while (working)
            {
                ExecuteNextTask();
                Thread.Sleep(1);
            }

            Debug.Log("[SerialTaskQueue] Worker terminated!");
        }
    }

}
