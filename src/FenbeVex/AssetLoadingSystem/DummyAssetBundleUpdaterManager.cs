/*
 * Skips the bundle update check: the dummy subclass dispatches the start-loading action at once,
 * while the editor subclass keeps the inherited update flow unchanged.
 */
using System.Collections;
using System.Collections.Generic;
using FenbeVex.IoC;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.AssetLoadingSystem
{
    public class DummyAssetBundleUpdaterManager : AssetBundleUpdaterManager, IAssetBundleUpdaterManager
    {
        protected override IEnumerator StartUpdatingCoroutine()
        {
            startLoadingAction.Dispatch();
            yield break;
        }

    }

    public class EditorAssetBundleUpdaterManager : AssetBundleUpdaterManager, IAssetBundleUpdaterManager{}
}
