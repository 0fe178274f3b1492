/*
 * Runs at most one queued task per Update call, on the thread calling Update.
 */
namespace FenbeVex.Core.Tasks
{
    public class SimpleTaskQueue : TaskQueue
    {
        public void Update()
        {
            ExecuteNextTask();
        }
    }
}
