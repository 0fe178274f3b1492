/*
 * Drives the game lifecycle: Init with a scene name, IoC container, main font and callback, then
 * scene opening, reloads, cache clearing, the landing page and uninit.
 */
using System;
using FenbeVex.IoC;
using UnityEngine;
using TMPro;
using System.Collections;
using FenbeVex.LocationSystem;

namespace FenbeVex.Game
{
    public interface IGameController
    {
        int ResetCounter
        {
            get;
            set;
        }

        // must be called before using anything else from this class
        void Init(string sceneName, IContainer container, TMP_FontAsset mainFont, Action callback);

        /// <summary>
        /// Returns an IEnumerator so it can run as a Unity coroutine.
        /// </summary>
        IEnumerator OpenScene(SceneSwitchParams sceneName);

        void ReloadScene();
        void OnApplicationQuit();
        void ClearCacheAndReloadGame();
        void ReloadGame(bool stopTaskQueue = false);
        void ShowLandingPage(Action onStart);
        void Uninit();
    }
}
