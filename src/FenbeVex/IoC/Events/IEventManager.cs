/*
 * Declares typed event handling: listeners for a GameEvent subtype are added and removed per type,
 * and Dispatch accepts any GameEvent.
 */
namespace FenbeVex.IoC.Events
{
    /// <summary>
    /// The constraint limits T to GameEvent and its subclasses.
    /// </summary>
    public delegate void EventDelegate<T>(T e) where T : GameEvent;

    public interface IEventManager
    {
        void AddListener<T>(EventDelegate<T> del) where T : GameEvent;
        void RemoveListener<T>(EventDelegate<T> del) where T : GameEvent;
        void Dispatch(GameEvent e);
    }
}
