/*
 * Declares scene types and modes and the scene manager. The manager loads scenes as a coroutine
 * from switch parameters and tracks mode, bounds and a loading flag. It raises events when the
 * mode changes, when loading starts and when a scene has loaded.
 */
using System;
using FenbeVex.Configs;
using UnityEngine.SceneManagement;
using UnityEngine;
using System.Collections;
using FenbeVex.Core;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.LocationSystem;

namespace FenbeVex.SceneSystem
{
    public enum SceneType
    {
        RegularScene,
        PokerScene,
        HomeOffice
    }

    public enum SceneMode
    {
        Normal,
        Decoration
    }

    public interface IScenesManager
    {
        event System.Action<SceneMode> OnSceneModeChanged;
        event System.Action<SceneSwitchParams> OnSceneLoaded;
        event Action<string> OnStartedLoadingScene;

        /// <summary>
        /// sceneName defaults to null, so callers may omit it.
        /// </summary>
        void SaveCurrentScene(string sceneName = null);
        IEnumerator LoadScene(SceneSwitchParams e);

        SceneMode CurrentSceneMode { get; set; }
        Rect SceneBounds { get; }

        bool SceneLoading { get; }

        void Init(LocationConfigCollection locations, GlobalViewModel globalViewModel, ICameraManager cameraManager);
        void UnloadAllScenesButStart();
        void Uninit();
    }
}
