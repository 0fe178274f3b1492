/*
 * Registers SessionKeyValueStorage as the ISessionKeyValueStorage singleton, then at feature init
 * subscribes it to application pause, so every stored value is dropped whenever the app pauses.
 */
using FenbeVex.GameLifecycle;
using FenbeVex.IoC;
using FenbeVex.Utilities;

namespace FenbeVex.Core.StorageSystem
{
    public class KeyValueStorageFeature : IFeatureInitialization, IServiceRegistration
    {
        [Inject]
        private ISessionKeyValueStorage keyValueStorage;

        public void RegisterServices(IContainer container)
        {
            container.RegisterSingelton<ISessionKeyValueStorage, SessionKeyValueStorage>();
        }

        /// <summary>
        /// The container must already have injected keyValueStorage; each call adds another pause
        /// subscription.
        /// </summary>
        public void Init()
        {
            keyValueStorage.Init();
        }
    }

    public class SessionKeyValueStorage : KeyValueStorage, ISessionKeyValueStorage
    {
        [Inject]
        private IApplicationLifecycle applicationLifecycle;
       
        public void Init()
        {
            applicationLifecycle.OnPause += OnPauseHandler;
        }

        private void OnPauseHandler(bool paused)
        {
            // Resuming (paused is false) leaves stored values intact.
            if (paused)
            {
                Clear();
            }
        }
    }
}
