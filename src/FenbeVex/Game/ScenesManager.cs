/*
 * Switches the active gameplay scene. It loads the requested scene through the resource manager,
 * unloads the scenes that are not kept, sets up the new scene's objects and announces the result.
 * LoadScene is a coroutine guarded by the sceneLoading flag, so only one load runs at a time. It
 * stores the target in loadingScene and loadingSceneSwitchType, which StartLoadingScene and
 * DispatchEvent read later. DispatchEvent clears the flag; on success it updates the shared
 * GlobalViewModel, initializes fresh BaseSceneObjects and raises OnSceneLoaded, and on failure it
 * loads the current scene again. Init must supply the location configs, view model and camera
 * manager before any load.
 */
using System;
using System.Collections;
using FenbeVex.Enums;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.LocationSystem;
using FenbeVex.Patterns;
using FenbeVex.ResourcesEngine;
using FenbeVex.SceneSystem;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.SceneManagement;
using FenbeVex.Common;
using FenbeVex.GameLifecycle;
using System.Collections.Generic;
using FenbeVex.UI;
using FenbeVex.Game.ApplicationModels;

namespace FenbeVex.Game
{
    public sealed class ScenesManager : ISingleton, Injectable, IManager, IScenesManager
    {
        private ICameraManager cameraManager;

        [Inject] private IResourceManager resManager;
        [Inject] private ILogger logger;

        //Fields


        private SceneSwitchType currentSceneSwitchType;
        /// <summary>
        /// Scenes that UnloadAllExcept never removes.
        /// </summary>
        private readonly string[] PERSISTENT_SCENES = new[]
        {
            SceneName.Main.ToString(),
            SceneName.Start.ToString()
        };
        /// <summary>
        /// State of the load in flight: set in LoadScene and read by the completion path in
        /// DispatchEvent.
        /// </summary>
        private string loadingScene;
        private SceneSwitchType loadingSceneSwitchType;
        private bool sceneLoading;

        public static bool isLoaded;

        private SceneMode currentSceneMode;

        //Properties
        public bool SceneLoading => sceneLoading;

        private GlobalViewModel globalViewModel;
        private LocationConfigCollection locations;

        //Messages
        public event Action<SceneMode> OnSceneModeChanged;
        public event Action<SceneSwitchParams> OnSceneLoaded;
        public event Action<string> OnStartedLoadingScene;

        public void Init(
            LocationConfigCollection locations, 
            GlobalViewModel globalViewModel, 
            ICameraManager cameraManager
            )
        {	
            this.cameraManager = cameraManager;
            this.locations = locations;
            this.globalViewModel = globalViewModel;
        }

        /// <summary>
        /// Raises OnSceneModeChanged only when the value actually changes.
        /// </summary>
        public SceneMode CurrentSceneMode
        {
            get => currentSceneMode;
            set
            {
                if (currentSceneMode == value) return;
                currentSceneMode = value;
                OnSceneModeChanged.Dispatch(value);
            }
        }

        //Methods
        public void UnloadAllScenesButStart()
        {
            // Walks from the last scene down to index 1, so the scene at index 0 is kept.
            for (var i = SceneManager.sceneCount - 1; i > 0; i--)
            {
                var scene = SceneManager.GetSceneAt(i);
                SceneManager.UnloadSceneAsync(scene);
            }
        }

        public IEnumerator LoadScene(SceneSwitchParams e)
        {
            // A second request while a load runs throws; it is not queued.
            if (sceneLoading)
                throw new Exception("Can not start Scene loading as one is already underway");

            // Any request resets the mode to Normal, even when the scene is already current and
            // nothing is loaded.
            CurrentSceneMode = SceneMode.Normal;
            
            // A real load runs when a reload is forced, when no scene is current yet, or when the
            // name differs. Otherwise the request finishes at once through DispatchEvent with
            // success.
            if (e.reload || globalViewModel.CurrentSceneConfig == null || !e.sceneName.Equals(globalViewModel.CurrentSceneConfig.SceneName))
            {
                sceneLoading = true;

                // This can only be true on a forced reload of the current scene, since a different
                // name makes it false.
                if (globalViewModel.CurrentSceneConfig != null)
                    e.fromSameSceneTransition = e.sceneName.Equals(globalViewModel.CurrentSceneConfig.SceneName);

                // On reload, the copy that is already loaded is unloaded before it is loaded
                // again.
                if (e.reload && SceneManager.GetSceneByName(e.sceneName).isLoaded)
                {
                    RemoveScene(e.sceneName);
                }

                loadingScene = e.sceneName;
                loadingSceneSwitchType = e.sceneSwitchType;

                OnStartedLoadingScene.Dispatch(e.sceneName);

                // Runs after loadingScene is set, so the scene about to load is not removed.
                UnloadAllExcept();

                yield return CoroutineExecutor.StartCoroutine(StartLoadingScene(e)).coroutine;
            }
            else
            {
                DispatchEvent(true, e);
            }
        }

        private IEnumerator StartLoadingScene(SceneSwitchParams e)
        {
            if (loadingScene != null)
            {
                // Both loaded flags are cleared before the resource manager starts loading. Its
                // callback routes into OnSceneLoadedHandler with the original params.
                globalViewModel.IsSceneLoaded = false;
                globalViewModel.IsSceneLoadedAndProcessed = false;

                yield return CoroutineExecutor.StartCoroutine(resManager.LoadScene(loadingScene, (x) => OnSceneLoadedHandler(x, e))).coroutine;
            }
            else
            {
                logger.Log("loadingScene is null: " + loadingScene);
            }
        }

        private void UnloadAllExcept()
        {
            for (var i = 0; i < SceneManager.sceneCount; i++)
            {
                var scene = SceneManager.GetSceneAt(i);

                // A scene is removed unless it is persistent or is the one about to load.
                if (Array.IndexOf(PERSISTENT_SCENES, scene.name) == -1 && loadingScene != scene.name)
                {
                    RemoveScene(scene.name);
                }
            }
        }

        private void RemoveScene(string scene)
        {
            // PrefabsEditor is never unloaded through this helper.
            if (scene != SceneName.PrefabsEditor.ToString())
                SceneManager.UnloadSceneAsync(scene);
        }

        /// <summary>
        /// With no name given, the current scene's name is stored as the location model's current
        /// location id, so a current scene config must exist then.
        /// </summary>
        public void SaveCurrentScene(string sceneName = null)
        {
            if (sceneName == null)
            {
                sceneName = globalViewModel.CurrentSceneConfig.SceneName;
            }

            var locationModel = this.Resolve<LocationModel>();
            locationModel.CurrentLocationId = sceneName;
        }
       
        private void OnSceneLoadedHandler(bool success, SceneSwitchParams e)
        {
            // When cameraX is given, only the camera's x changes; its other coordinates are kept.
            if (e.cameraX != null)
            {
                var pos = cameraManager.Position;
                pos.x = (float) e.cameraX;
                cameraManager.Position = pos;
            }

            DispatchEvent(success, e);
        }

        private void DispatchEvent(bool success, SceneSwitchParams e)
        {
            // Cleared before OnSceneLoaded is raised, so a listener may call LoadScene without it
            // throwing.
            sceneLoading = false;

            if (success)
            {
                // The config is looked up by loadingScene, not e.sceneName. NewLocationLoaded is
                // set only for a found config that differs from the current one, and it is not
                // cleared here.
                var newConfig = locations.GetLocationConfig(loadingScene);

                if (newConfig != null && newConfig != globalViewModel.CurrentSceneConfig)
                {
                    globalViewModel.NewLocationLoaded = true;
                }

                globalViewModel.CurrentSceneConfig = newConfig;
                currentSceneSwitchType = loadingSceneSwitchType;
                
                // Only objects that are neither destroyed nor already initialized get injected,
                // initialized and given the location, so objects initialized by an earlier load
                // are skipped.
                var sceneObjects = UnityEngine.Object.FindObjectsOfType<BaseSceneObject>();
                sceneObjects.ForEach(x =>
                {
                    if (!x.Destroyed && !x.Inited)
                    {
                        x.InjectMono();
                        x.Init();
                        x.SetLocationConfig(globalViewModel.CurrentSceneConfig);
                    }
                });

                globalViewModel.IsSceneLoaded = true;

                // Listeners receive the params refreshed from the loaded state, including the
                // bounds read from the scene.
                e.sceneName = globalViewModel.CurrentSceneConfig.SceneName;
                e.sceneSwitchType = loadingSceneSwitchType;
                e.currentLocation = globalViewModel.CurrentSceneConfig;
                e.sceneBounds = SceneBounds;

                OnSceneLoaded.Dispatch(e);
            }
            else
            {
                // On failure, the previous scene and switch type are restored and loaded again
                // with new PlayerInduced params. The retry coroutine is started without being
                // waited on.
                loadingScene = globalViewModel.CurrentSceneConfig.SceneName;
                loadingSceneSwitchType = currentSceneSwitchType;
                CoroutineExecutor.StartCoroutine(StartLoadingScene(new SceneSwitchParams(SceneSwitchType.PlayerInduced)));
            }
        }

        public void Uninit()
        {
            // Drops every subscriber of the three events.
            OnSceneModeChanged = null;
            OnSceneLoaded = null;
            OnStartedLoadingScene = null;
        }

        public Rect SceneBounds
        {
            get
            {
                // Built from the first SceneInfo found: the collider's offset gives the position
                // and its size gives the size. For example, offset (2,1) and size (40,10) give
                // Rect(2,1,40,10). With no SceneInfo, the default Rect is returned.
                var sceneInfo = GameObject.FindObjectOfType<SceneInfo>();
                if (sceneInfo != null)
                {
                    var sceneBox = sceneInfo.Collider;
                    var offset = sceneBox.offset;
                    var sceneRect = new Rect(offset.x, sceneBox.offset.y, sceneBox.size.x, sceneBox.size.y);
                    return sceneRect;
                }

                return default(Rect);
            }
        }
    }
}
