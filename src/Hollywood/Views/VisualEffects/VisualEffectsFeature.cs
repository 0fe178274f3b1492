/*
 * Registers the visual effects mediator and the flying effect as singletons in the container, each
 * under its own interface.
 */
using FenbeVex.GameLifecycle;
using FenbeVex.IoC;

namespace Hollywood.Views.VisualEffects
{
    /// <summary>
    /// RESOURCES FLYING EFFECT
    /// </summary>
    public class VisualEffectsFeature : IServiceRegistration
    {
        public void RegisterServices(IContainer container)
        {
            container.RegisterSingelton<IVisualEffectsMediator, VisualEffectsMediator>(true);
            container.RegisterSingelton<IFlyingEffect, FlyingEffect>(true);
        }
    }
}
