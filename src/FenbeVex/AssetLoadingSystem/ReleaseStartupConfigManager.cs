/*
 * Fetches the list of startup configs through the transport and picks the one to use. A single
 * config is chosen at once; with several, a button per config is added to the view and the click
 * decides. Init must run first, because the coroutine and Select rely on the action and the view
 * it stores. The choice is written to StartupConfigModel, which raises its change event, and then
 * the complete action is dispatched.
 */
using System;
using System.Collections;
using FenbeVex.Core.Network;
using FenbeVex.IoC;
using FenbeVex.Patterns;
using FenbeVex.Utilities;
using Newtonsoft.Json;
using UnityEngine;

namespace FenbeVex.AssetLoadingSystem
{
    /// <summary>
    /// Reads the startup configs (a JSON array) from startupConfig.json in the streaming assets. One config is used
    /// at once; with several, the view shows a button for each and the clicked one is used.
    /// </summary>
    public class ReleaseStartupConfigManager : ISingleton, Injectable, IManager, IStartupConfigManager
    {
        [Inject]
        private StartupConfigModel startupConfigModel;

        [Inject]
        private ITransport transport;

        private Action completeAction;
        private ConfigLoadingView view;

        public void Init(Action completeAction, ConfigLoadingView view)
        {
            this.completeAction = completeAction;
            this.view = view;
            CoroutineExecutor.StartCoroutine(LoadConfigs());
        }

        private IEnumerator LoadConfigs()
        {
            string url = AssetsLoadingConsts.GetFixedPathForPlatform(AssetsLoadingConsts.START_UP_CONFIG_PATH + "/" + AssetsLoadingConsts.START_UP_CONFIG);
            NetworkTask request = transport.Request(url, null, null, "application/json", 5, 2);
            yield return request.networkYieldInstruction;

            // A transport error leaves configs null, which is handled the same way as an empty
            // array.
            StartupConfig[] configs = string.IsNullOrEmpty(request.error) ? JsonConvert.DeserializeObject<StartupConfig[]>(request.result) : null;
            if (configs == null || configs.Length == 0)
            {
                // Thrown inside the coroutine, so the coroutine stops and completeAction is never
                // dispatched.
                throw new Exception("startup config not loaded: " + url + " " + request.error);
            }

            // LiveStartupConfig is always the first entry, whichever config is selected later.
            StartupConfig.LiveStartupConfig = configs[0];
            if (configs.Length == 1)
            {
                Select(configs[0]);
                yield break;
            }

            view.Init();
            view.Active = true;
            foreach (StartupConfig config in configs)
            {
                // Each listener captures its own copy of the config its button stands for.
                StartupConfig option = config;
                view.AddOption(config.name).button.onClick.AddListener(() => Select(option));
            }
        }

        private void Select(StartupConfig config)
        {
            if (view != null)
            {
                view.Active = false;
            }
            startupConfigModel.UsingStartupConfig = config;
            completeAction.Dispatch();
        }
    }
}
