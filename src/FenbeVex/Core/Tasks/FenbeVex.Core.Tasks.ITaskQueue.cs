/*
 * Add and AddSync return the queue, so calls can be chained.
 */
using FenbeVex.Patterns;

namespace FenbeVex.Core.Tasks
{
    public interface ITaskQueue
    {
        ITaskQueue Add(ITask task);
        ITaskQueue AddSync(ITask task);
    }
}
