/*
 * Registers the gesture system's mediator, model factory, controller factory and config collection
 * with the container, so their interfaces resolve for injected fields such as those in the
 * mediator and the collect command.
 */
using FenbeVex.GameLifecycle;
using FenbeVex.IoC;

namespace FenbeVex.GestureSystem
{
    public class GestureSystemServiceRegistration : IServiceRegistration
    {
        public void RegisterServices(IContainer container)
        {
            container.Register<IGestureMediator, GestureMediator>();
            container.Register<IGestureModelFactory, GestureModelFactory>();
            container.Register<IGestureControllerFactory, GestureControllerFactory>();
            container.Register<IGestureConfigCollection, GestureConfigCollection>();
        }
    }
}
