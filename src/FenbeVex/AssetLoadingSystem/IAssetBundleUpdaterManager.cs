/*
 * Declares a bundle updater started with a view and the action that begins loading.
 */
using System;
using UnityEngine;

namespace FenbeVex.AssetLoadingSystem
{
    public interface IAssetBundleUpdaterManager
    {
        void Init(Action startLoadingAction, AssetLoadingView view);
    }
}
