/*
 * A task queue for UI work, with an Init step.
 */
namespace FenbeVex.Core.Tasks
{
    public interface IUITaskQueue : ITaskQueue
    {
        void Init();
    }
}
