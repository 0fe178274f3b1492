/*
 * Runs the wrapped task once, on the Signal call that brings count to zero; for example, count 3
 * runs it on the third call. Later signals do nothing, and so does every signal when count starts
 * at 0.
 */
using FenbeVex.Patterns;

namespace FenbeVex.Core.Tasks
{
    public class SemaphoreTask
    {
        private Task task;
        private int count;

        public SemaphoreTask(int count, Task task)
        {
            this.count = count;
            this.task = task;
        }

        public Task CurrentTask => task;

        public void Signal()
        {
            if (count == 0)
                return;

            count--;

            if (count != 0)
                return;

            task.Execute();
        }
    }
}
