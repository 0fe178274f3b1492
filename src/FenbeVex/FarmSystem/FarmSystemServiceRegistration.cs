/*
 * Binds the farm pin interfaces to their implementations in the container, so the [Inject] fields
 * across the farm system can resolve them.
 */
using FenbeVex.GameLifecycle;
using FenbeVex.IoC;

namespace FenbeVex.FarmSystem
{
    public class FarmSystemServiceRegistration : IServiceRegistration
    {
        public void RegisterServices(IContainer container)
        {
            container.Register<IFarmPinModelFactory, FarmPinModelFactory>();
            container.Register<IFarmPinControllerFactory, FarmPinControllerFactory>();
            container.Register<IFarmPinsMediator, FarmPinsMediator>();
            container.Register<IFarmPinConfigCollection, FarmPinConfigCollection>();
        }
    }
}
