/*
 * Owns the single shared screen for the current scene. Screen creates and initializes it on first
 * access, and it is disposed when a new scene starts loading, so the next access builds a fresh
 * one. Init must run first to hook the scene manager events.
 */
using FenbeVex.Game.Characters;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.IoC;
using FenbeVex.LocationSystem;
using FenbeVex.ResourcesEngine;
using FenbeVex.SceneSystem;
using UnityEngine;

namespace FenbeVex.Game.FeatureSynchronization
{
    public class FeatureActivationManager : IFeatureActivationManager
    {
        [Inject]
        private IScenesManager sceneManager;

        [Inject]
        private IResourceManager resourceManager;

        [Inject]
        private DefaultCharacterManager defaultCharacterManager;

        [Inject]
        private GlobalViewModel globalViewModel;

        [Inject]
        private IContainer container;

        private SharedScreen sharedScreen;
        
        /// <summary>
        /// Lazily built, so reading this property is what creates the screen.
        /// </summary>
        public ISharedScreen Screen => GetScreen();

        public void Init()
        {
            sceneManager.OnStartedLoadingScene += OnBeforeSceneUnloadHandler;
            sceneManager.OnSceneLoaded += OnSceneChangedHandler;
        }

        private void OnBeforeSceneUnloadHandler(string newSceneName)
        {
            Debug.Log($"[FeatureActivationManager] Scene is being unloaded");

            if (sharedScreen != null)
            {
                Debug.Log($"[FeatureActivationManager] Shared screen object has been destroyed.");
                sharedScreen.Dispose();
                // Cleared so that the next Screen access builds a new instance for the new scene.
                sharedScreen = null;
            }
        }

        private void OnSceneChangedHandler(SceneSwitchParams parameters)
        {
            Debug.Log($"[FeatureActivationManager] Scene changed.");
        }

        private SharedScreen GetScreen()
        {
            if (sharedScreen != null)
            {
                return sharedScreen;
            }

            sharedScreen = new SharedScreen();
            // Injection comes before Init because Init subscribes through the injected scenes
            // manager.
            container.Inject(sharedScreen);
            sharedScreen.Init();
            Debug.Log("[FeatureActivationManager] Shared screen has been created");

            return sharedScreen;
        }
    }
}
