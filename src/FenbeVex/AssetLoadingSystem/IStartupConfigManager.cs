/*
 * Declares a startup config loader given a completion callback and a loading view.
 */
using System;
using UnityEngine;

namespace FenbeVex.AssetLoadingSystem
{
    public interface IStartupConfigManager
    {
        void Init(Action completeAction, ConfigLoadingView view);
    }
}
