/*
 * Registers the activation manager as a singleton and starts it at init. The cast in Init throws
 * if the injected instance is not a FeatureActivationManager.
 */
using FenbeVex.GameLifecycle;
using FenbeVex.IoC;

namespace FenbeVex.Game.FeatureSynchronization
{
    public class FeatureSynchronizationFeature : IFeatureInitialization, IServiceRegistration
    {
        [Inject]
        private IFeatureActivationManager activationManager;

        public void RegisterServices(IContainer container)
        {
            container.RegisterSingelton<IFeatureActivationManager, FeatureActivationManager>(true);
        }

        public void Init()
        {
            var manager = (FeatureActivationManager)activationManager;
            manager.Init();
        }
    }
}
