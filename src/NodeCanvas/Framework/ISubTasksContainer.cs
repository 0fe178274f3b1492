/*
 * Implemented by objects that own nested Tasks and return them as an array.
 */
namespace NodeCanvas.Framework
{
    public interface ISubTasksContainer
    {
        ///Retrieve subtasks.
        Task[] GetSubTasks();
    }
}
