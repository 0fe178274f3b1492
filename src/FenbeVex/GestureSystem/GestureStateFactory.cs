/*
 * Creates a new state of type T on each call and injects it from the container; the factory itself
 * must be injected first so that its container is set.
 */
using FenbeVex.IoC;
using FenbeVex.Patterns;

namespace FenbeVex.GestureSystem
{
    public class GestureStateFactory<T> : IFactory
        , IGestureStateFactory
        where T : IGestureState, new()
    {
        public GestureStateFactory() { }

        public IGestureState Create()
        {
            var state = new T();
            container.Inject(state);

            return state;
        }

        [Inject]
        private IContainer container;
    }
}
