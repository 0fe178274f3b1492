/*
 * A task queue whose processing is started and stopped explicitly.
 */
namespace FenbeVex.Core.Tasks
{
    public interface ISerialTaskQueue : ITaskQueue
    {
        void Start();
        void Stop();
    }
}
