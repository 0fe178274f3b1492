/*
 * Creates a new state of type T on each call and injects it through the container, so every
 * transition gets fresh fields.
 */
using FenbeVex.IoC;
using FenbeVex.Patterns;

namespace FenbeVex.FarmSystem
{
    public class FarmPinStateFactory<T> : IFactory, IFarmPinStateFactory where T : IFarmPinState, new()
    {
        [Inject]
        private IContainer container;
        
        public IFarmPinState Create()
        {
            var state = new T();

            this.container.Inject(state);

            return state;
        }
    }
}
