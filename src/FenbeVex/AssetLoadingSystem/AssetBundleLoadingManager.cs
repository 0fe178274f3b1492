/*
 * Loads the bundles named by the bundle list in use and indexes their contents, so assets can be
 * found by path, by file name or by guid. Init opens each listed bundle through LoadBundle, which
 * registers it in the shared AssetBundleModel, and reads its FileTree asset into the indexes. Init
 * then unloads the character and location bundles, leaving the standard ones loaded, and only
 * after that runs the start action. Later, LoadBundleWithDependencies opens single bundles on
 * demand, and the unload and clear methods remove bundles both from memory and from the model
 * dictionary that IsLoaded and GetAssetBundle consult.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using FenbeVex.Core.Utilities.IO;
using FenbeVex.FileStorageEngine.Scripts;
using FenbeVex.IoC;
using FenbeVex.Patterns;
using FenbeVex.Utilities;
using Newtonsoft.Json;
using UnityEngine;

namespace FenbeVex.AssetLoadingSystem
{
    /// <summary>
    /// Opens every bundle that the bundle list in use names (the persistent cache's copy first, else the one in the
    /// streaming assets), reads its file tree (the TextAsset "FileTree": a JSON array of {path, extension, guid})
    /// and keeps the standard bundles loaded; character and location bundles load on demand.
    /// </summary>
    public class AssetBundleLoadingManager : ISingleton, Injectable, IManager, IAssetBundleLoadingManager
    {
        /// <summary>
        /// One element of the FileTree JSON array; its fields are matched to the JSON keys by name.
        /// </summary>
        private class FileTreeEntry
        {
            public string path;
            public string extension;
            public string guid;
        }

        public const string FILE_TREE_ASSET = "FileTree";

        [Inject]
        private AssetBundleModel model;

        [Inject]
        private FileStorageManager fileStorageManager;

        private readonly FileTree fileTree = new FileTree();
        /// <summary>
        /// Path index: a later entry with the same path overwrites an earlier one.
        /// </summary>
        private readonly Dictionary<string, AssetInfo> assetsByPath = new Dictionary<string, AssetInfo>();
        /// <summary>
        /// Name index: the first entry seen for a file name is kept, so a name shared by files in
        /// different folders or bundles resolves to the one read earliest.
        /// </summary>
        private readonly Dictionary<string, AssetInfo> assetsByName = new Dictionary<string, AssetInfo>();
        private readonly Dictionary<string, AssetInfo> assetsByGuid = new Dictionary<string, AssetInfo>();

        public string LoadingError { get; set; }

        public void Init(Action startGameAction)
        {
            // A bundle that fails to load stops Init with an exception, before the start action is
            // dispatched.
            foreach (MZAssetsFile file in model.UsingMZAssets.files.Values)
            {
                AssetBundle bundle = LoadBundle(file.name);
                if (bundle == null)
                {
                    throw new Exception("Bundle not loaded: " + file.name);
                }
                ReadFileTree(bundle, file.name);
            }
            // Character and location bundles were opened only so their file trees could be read;
            // they are released here and loaded again on demand.
            UnloadCharacters();
            UnloadLocations();
            startGameAction.Dispatch();
        }

        private void ReadFileTree(AssetBundle bundle, string bundleName)
        {
            TextAsset text = bundle.LoadAsset<TextAsset>(FILE_TREE_ASSET);
            // A bundle without a FileTree asset stays loaded but adds nothing to the indexes.
            if (text == null)
            {
                return;
            }
            foreach (FileTreeEntry entry in JsonConvert.DeserializeObject<FileTreeEntry[]>(text.text))
            {
                fileTree.AddFile(entry.path, entry.extension, entry.guid, bundleName);
                // The path and the extension are joined with no separator between them, under the
                // bundle resource root.
                AssetInfo info = new AssetInfo(bundleName, AssetsLoadingConsts.ASSET_BUNDLE_RESOURCE_PATH + "/" + entry.path + entry.extension, entry.guid);
                assetsByPath[entry.path] = info;
                // Takes the text after the last slash, so "Data/DataVersion" gives "DataVersion";
                // for a path with no slash, LastIndexOf returns -1 and the whole path is used.
                string name = entry.path.Substring(entry.path.LastIndexOf('/') + 1);
                if (!assetsByName.ContainsKey(name))
                {
                    assetsByName[name] = info;
                }
                // Entries with an empty or missing guid are left out of the guid index.
                if (!string.IsNullOrEmpty(entry.guid))
                {
                    assetsByGuid[entry.guid] = info;
                }
            }
        }

        private AssetBundle LoadBundle(string bundleName)
        {
            string cached = Path.Combine(fileStorageManager.DefaultPath, AssetsLoadingConsts.ASSET_BUNDLE_FOLDER_PATH, bundleName);
            // The cached copy wins when either a file or a directory exists at that path;
            // otherwise the copy under the default asset path is used.
            string path = File.Exists(cached) || Directory.Exists(cached) ? cached : AssetsLoadingConsts.GetDefaultMZAssetPath() + "/" + bundleName;
            AssetBundle bundle = AssetBundle.LoadFromFile(path);
            if (bundle != null)
            {
                AssetBundleRef bundleRef = new AssetBundleRef();
                bundleRef.assetBundle = bundle;
                // The kind comes from the name prefix, with the character prefix tested first; any
                // other name counts as Standard.
                bundleRef.fileType = bundleName.StartsWith(AssetsLoadingConsts.CHARACTER_BUNDLE_PREF) ? MZAssetFileType.Character
                    : bundleName.StartsWith(AssetsLoadingConsts.LOCATION_BUNDLE_PREF) ? MZAssetFileType.Location : MZAssetFileType.Standard;
                // Only a bundle that opened is recorded; loading the same name again replaces its
                // entry.
                model.dictAssetBundleRefs[bundleName] = bundleRef;
            }
            return bundle;
        }

        public void UnloadCharacters()
        {
            Unload(MZAssetFileType.Character);
        }

        public void UnloadLocations()
        {
            Unload(MZAssetFileType.Location);
        }

        private void Unload(MZAssetFileType fileType)
        {
            // Iterates over a copy, because removing from a Dictionary while enumerating it throws
            // InvalidOperationException.
            foreach (KeyValuePair<string, AssetBundleRef> pair in new List<KeyValuePair<string, AssetBundleRef>>(model.dictAssetBundleRefs))
            {
                if (pair.Value.fileType == fileType)
                {
                    // Unload(true) also destroys objects already loaded from the bundle.
                    pair.Value.assetBundle.Unload(true);
                    model.dictAssetBundleRefs.Remove(pair.Key);
                }
            }
        }

        public bool IsLoaded(string bundleName)
        {
            return model.dictAssetBundleRefs.ContainsKey(bundleName);
        }

        public AssetBundle GetAssetBundle(string bundleName)
        {
            AssetBundleRef bundleRef;
            return model.dictAssetBundleRefs.TryGetValue(bundleName, out bundleRef) ? bundleRef.assetBundle : null;
        }

        public AssetInfo GetAssetInfoByGuid(string guid)
        {
            AssetInfo info;
            return assetsByGuid.TryGetValue(guid, out info) ? info : null;
        }

        public IList<AssetInfo> GetAllAssetInfos(string path, bool includeSubDirs)
        {
            return fileTree.GetFiles(path, includeSubDirs);
        }

        /// <summary>
        /// By path under AssetBundleResources without extension ("Data/DataVersion"), else by file name.
        /// </summary>
        public AssetInfo GetAssetInfo(string assetName)
        {
            AssetInfo info;
            // The path index is tried first, so a full path takes precedence over a file name that
            // happens to match it.
            if (assetsByPath.TryGetValue(assetName, out info) || assetsByName.TryGetValue(assetName, out info))
            {
                return info;
            }
            return null;
        }

        /// <summary>
        /// Bundles list no dependencies here, so this loads the bundle itself; a failure is kept in LoadingError.
        /// </summary>
        public IEnumerator LoadBundleWithDependencies(string bundleName)
        {
            // Nothing happens if the bundle is already loaded. A name missing from the list sets
            // the error without any attempt to open a file. A success does not reset LoadingError.
            if (!IsLoaded(bundleName) && (!model.UsingMZAssets.Exist(bundleName) || LoadBundle(bundleName) == null))
            {
                LoadingError = "Bundle not loaded: " + bundleName;
            }
            // The work is synchronous, so the coroutine ends after its first step.
            yield break;
        }

        public void ClearBundles()
        {
            // Unloads each bundle together with its objects, then empties the model dictionary, so
            // IsLoaded reports false for every bundle afterwards.
            foreach (AssetBundleRef bundleRef in model.dictAssetBundleRefs.Values)
            {
                bundleRef.assetBundle.Unload(true);
            }
            model.dictAssetBundleRefs.Clear();
        }
    }
}
