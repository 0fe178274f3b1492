/*
 * Reports whether the loaded scene is the given location. It checks once on Run and again after
 * every scene load until disposed.
 */
namespace FenbeVex.Game.CareerSystem
{
    using System;
    using LocationSystem;
    using Game.ApplicationModels;
    using Patterns;
    using SceneSystem;
    using Utilities;
    using IoC;

    public class WaitForLocationTask : IDisposable, ISimpleTask, Injectable, IWaitForLocationTask
    {
        public LocationConfig LocationConfig { private get; set; }
        
        [Inject] private IScenesManager scenesManager;

        [Inject] private GlobalViewModel globalViewModel;
        
        private event Action OnComplete;

        public event Action OnLocationLeaved;

        public void Run( Action onComplete )
        {
            OnComplete = onComplete;

            scenesManager.OnSceneLoaded += OnSceneLoadedHandler;
            // The immediate check handles the case where the location is already loaded.
            OnSceneLoadedHandler();
        }

        public void Dispose()
        {
            scenesManager.OnSceneLoaded -= OnSceneLoadedHandler;
            OnComplete = null;
            OnLocationLeaved = null;
        }

        /// <summary>
        /// A mismatch raises OnLocationLeaved and a match raises OnComplete. The handler stays
        /// subscribed after a match, so the caller must Dispose to stop further callbacks.
        /// </summary>
        private void OnSceneLoadedHandler(SceneSwitchParams _ = null)
        {
            if (globalViewModel.CurrentSceneConfig != LocationConfig)
            {
                OnLocationLeaved.Dispatch();
                return;
            }
            
            OnComplete.Dispatch();
        }
    }   
}
