namespace FenbeVex.IoC.Events
{
    /// <summary>
    /// Base of the game's events; Dispatch sends the event through the global event manager.
    /// </summary>
    public abstract class GameEvent
    {
        public void Dispatch()
        {
            IEventManager eventManager = InjectableExtensions.Resolve<IEventManager>();
            if (eventManager != null)
            {
                eventManager.Dispatch(this);
            }
        }
    }
}
