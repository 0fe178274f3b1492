/*
 * Keeps the asset manifests and the OTA config in step across disk, server and default copies, all
 * held on the injected AssetBundleModel. Cached copies are read from and written to the asset
 * bundle folder under the storage manager's default path. Network copies are fetched by coroutines
 * that wait on the transport request before parsing. Downloaded bundles go first to a Temp
 * subfolder, can be loaded from there, and are then moved up into the main folder.
 * LoadServerOtaConfig reads model.cachedOtaConfig, so LoadCachedOTAConfig should run first, and
 * saving the manifest also deletes bundle files it no longer lists.
 */
using System.Collections;
using UnityEngine;
using System.IO;
using FenbeVex.IoC.MCVS;
using FenbeVex.IoC;
using System;
using Newtonsoft.Json;
using FenbeVex.FileStorageEngine.Scripts;
using FenbeVex.Core.Network;
using FenbeVex.Utilities;

namespace FenbeVex.AssetLoadingSystem
{
	public class AssetBundleUpdaterUtility : Injectable, IUtility
	{
		[Inject]
		AssetBundleModel model;

		[Inject]
		FileStorageManager fileStorageManager;

		[Inject]
		StartupConfigModel startupConfigModel;

		[Inject]
		private ILogger logger;

		[Inject]
		private ITransport transport;

		public void LoadCachedOTAConfig()
		{
			string otaFileData = fileStorageManager.LoadText(AssetsLoadingConsts.MZ_OTA_CONFIG, Path.Combine(fileStorageManager.DefaultPath, AssetsLoadingConsts.ASSET_BUNDLE_FOLDER_PATH));
			// The literal "null" is what serializing a null config writes, and Json.NET would turn
			// it back into a null object, so it gets a fresh config instead.
			if (!string.IsNullOrEmpty(otaFileData) && otaFileData != "null")
			{
				try
				{
					model.cachedOtaConfig = ParseJson<OTAConfig>(otaFileData);
					// A file that parses to null throws here on member access, and the catch turns
					// that into a fresh config too; a config saved without a version is given the
					// running app's version.
					if (model.cachedOtaConfig.version == null)
					{
						model.cachedOtaConfig.version = MZVersion.GetAppVersion(false);
						model.cachedOtaConfig.minCodeVersionNumber = MZVersion.GetAppVersion(false).NumberSimple;
					}
				}
				catch (Exception e)
				{
					logger.Log(e.ToString());
					// Saving the defaults overwrites the unreadable file on disk, not only the
					// copy in memory.
					CreateNewOTAConfig();
				}
			}
			else
			{
				CreateNewOTAConfig();
			}
		}

		void CreateNewOTAConfig()
		{
			OTAConfig otaConfig = new OTAConfig();
			otaConfig.version = MZVersion.GetAppVersion(false);
			otaConfig.minCodeVersionNumber = MZVersion.GetAppVersion(false).NumberSimple;

			SaveCachedOTAConfig(otaConfig);
		}

		public void LoadCachedMZAssets()
		{
			string mzAssetsFileData = fileStorageManager.LoadText(AssetsLoadingConsts.MZ_ASSETS_CONFIG, Path.Combine(fileStorageManager.DefaultPath, AssetsLoadingConsts.ASSET_BUNDLE_FOLDER_PATH));
			// Any read or parse failure leaves CachedMZAssets null rather than holding a partial
			// object.
			if (!string.IsNullOrEmpty(mzAssetsFileData) && mzAssetsFileData != "null")
			{
				try
				{
					model.CachedMZAssets = ParseJson<MZAssets>(mzAssetsFileData);
				}
				catch (Exception e)
				{
					logger.Log(e.ToString());
					model.CachedMZAssets = null;
				}
			}
			else
			{
				model.CachedMZAssets = null;
			}
		}

		public IEnumerator LoadDefaultMZAssets()
		{
			string url = AssetsLoadingConsts.GetDefaultMZAssetPath() + "/" + AssetsLoadingConsts.MZ_ASSETS_CONFIG;
			url = AssetsLoadingConsts.GetFixedPathForPlatform(url);
			NetworkTask request = transport.Request(url, null, null, "application/json", 5, 2);  // -- Timeout 5 seconds
			yield return request.networkYieldInstruction;

			// An empty result parses to null, so DefaultMZAssets keeps whatever value it had
			// before.
			MZAssets defaultMZAssets = ParseJson<MZAssets>(request.result);
			if (defaultMZAssets != null)
			{
				model.DefaultMZAssets = defaultMZAssets;
			}
		}

		public IEnumerator LoadServerOtaConfig()
		{
			StartupConfig startupConfig = startupConfigModel.UsingStartupConfig;
			string url = startupConfig.otaUrl + "/" + AssetsLoadingConsts.Platform.ToString() + "/" + AssetsLoadingConsts.MZ_OTA_CONFIG;
			NetworkTask request = transport.Request(url, null, null, "application/json", 3, 0);  // -- Timeout 3 seconds
			yield return request.networkYieldInstruction;

			// On a request error or a parse failure, serverOtaConfig keeps its earlier value.
			if (string.IsNullOrEmpty(request.error))
			{
				try
				{
					OTAConfig otaConfig = ParseJson<OTAConfig>(request.result);
					if (otaConfig != null)
					{
						model.serverOtaConfig = otaConfig;
						// A server config without a version takes the cached config's values, so
						// cachedOtaConfig must already be loaded or this line throws.
						if (model.serverOtaConfig.version == null)
						{
							model.serverOtaConfig.version = model.cachedOtaConfig.version;
							model.serverOtaConfig.minCodeVersionNumber = model.cachedOtaConfig.minCodeVersionNumber;
						}
					}
				}
				catch (Exception e)
				{
					logger.Log("error parsing otaConfig: " + e.ToString() + " : " + url);
				}
			}
		}

		public string GetFixedUrlInCaseOfServerChangesTheUrl(string folderPath, string filePath)
		{
			string result = string.Empty;

			if (!string.IsNullOrEmpty(filePath) && filePath.Contains("://"))
			{
				result = filePath;
			}
			else
			{
				result = folderPath + "/" + filePath;
			}

			return result;
		}

		public IEnumerator LoadServerMZAssets()
		{
			StartupConfig startupConfig = startupConfigModel.UsingStartupConfig;
			string url = startupConfigModel.AssetUrl;
			logger.Log("server mzassets url: " + url);
			NetworkTask request = transport.Request(url, null, null, "application/json", 10, 3);  // -- Timeout 10 seconds

			yield return request.networkYieldInstruction;

			if (!string.IsNullOrEmpty(request.error))
			{
				logger.Log("mzassets.json: " + request.error);
			}
			else
			{
				logger.Log("serverMZAssets url:" + url);
				logger.Log("serverMZAssets:" + request.result.Length);
				try
				{
					// Removes every backslash, so an escaped payload such as {\"v\":1} becomes
					// {"v":1}; backslashes inside values are removed as well.
					string dtaString = request.result.Replace("\\", string.Empty);
					MZAssets serverMZAssets = ParseJson<MZAssets>(dtaString);
					if (serverMZAssets != null)
					{
						model.ServerMZAssets = serverMZAssets;
					}
				}
				catch (Exception e)
				{
					logger.Log("error parsing serverMZAssets: " + e.ToString() + " : " + url);
					model.ServerMZAssets = null;
				}
			}
		}

		public void SaveCachedOTAConfig(OTAConfig otaConfig)
		{
			string data = JsonConvert.SerializeObject(otaConfig, Formatting.Indented);
			string otaPath = Path.Combine(fileStorageManager.DefaultPath, AssetsLoadingConsts.ASSET_BUNDLE_FOLDER_PATH);
			fileStorageManager.SaveText(AssetsLoadingConsts.MZ_OTA_CONFIG, data, otaPath);
			// The model changes only after the write call returns.
			model.cachedOtaConfig = otaConfig;
		}

		public void SaveCachedMZAssets(MZAssets mzAssets)
		{
			string data = JsonConvert.SerializeObject(mzAssets, Formatting.Indented);
			string assetPath = Path.Combine(fileStorageManager.DefaultPath, AssetsLoadingConsts.ASSET_BUNDLE_FOLDER_PATH);
			fileStorageManager.SaveText(AssetsLoadingConsts.MZ_ASSETS_CONFIG, data, assetPath);
			// This assignment must come before the pruning step, because that step decides what to
			// keep by reading model.CachedMZAssets.
			model.CachedMZAssets = mzAssets;

			DeleteUnusedCachedBundles();
		}

		public void DeleteAllChachedBundles()
		{
			string cachedAssetPath = Path.Combine(fileStorageManager.DefaultPath, AssetsLoadingConsts.ASSET_BUNDLE_FOLDER_PATH);

			DirectoryInfo dir = new DirectoryInfo(cachedAssetPath);

			// Only top-level files are listed, and each is deleted by a path relative to the
			// storage root; the Temp folder is removed afterwards.
			FileInfo[] info = dir.GetFiles();
			foreach (FileInfo f in info)
			{
				string relativePath = Path.Combine(AssetsLoadingConsts.ASSET_BUNDLE_FOLDER_PATH, f.Name);
				fileStorageManager.DeleteFile(relativePath);
			}

			DeleteTempDirectory();
		}

		public bool BundleExistInDefault(MZAssetsFile file)
		{
			MZAssetsFile existingMzAssetFile;

			// Checks against model.UsingMZAssets: an absent name or a different hash gives false.
			model.UsingMZAssets.files.TryGetValue(file.name, out existingMzAssetFile);

			if (existingMzAssetFile != null && existingMzAssetFile.hash == file.hash)
			{
				return true;
			}

			return false;
		}

		public bool BundleIgnored(string bundleName)
		{
			if (model.serverOtaConfig != null && model.serverOtaConfig.ignoredBundleNames != null)
			{
				foreach (string iBundleNames in model.serverOtaConfig.ignoredBundleNames)
				{
					// An ignored name "x" matches only the exact string BUNDLE_PREF + "x" +
					// BUNDLE_EXTENTION, compared case-sensitively.
					string bundle = AssetsLoadingConsts.BUNDLE_PREF + iBundleNames + AssetsLoadingConsts.BUNDLE_EXTENTION;
					if (bundle == bundleName)
					{
						return true;
					}
				}
			}

			return false;
		}

		public void SaveDownloadedAssetToTemp(byte[] bytes, string name)
		{
			string assetPath = Path.Combine(fileStorageManager.DefaultPath, AssetsLoadingConsts.ASSET_BUNDLE_FOLDER_PATH);
			assetPath = Path.Combine(assetPath, "Temp");
			// A name that resolves outside Temp is logged and nothing is written.
			if (!IsInsideFolder(assetPath, name))
			{
				logger.Log("bundle name does not resolve inside the temp folder: " + name);
				return;
			}
			fileStorageManager.SaveFile(name, bytes, assetPath);
		}

		private bool IsInsideFolder(string folder, string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return false;
			}
			// The trailing separator keeps a sibling from passing: with folder ".../Temp", the
			// name "../TempX/a" resolves to ".../TempX/a", which does not start with ".../Temp/".
			string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			string full = Path.GetFullPath(Path.Combine(folder, name));
			return full.StartsWith(root, StringComparison.Ordinal);
		}

		/// <summary>
		/// Moves the files out of Temp and into the main bundle folder.
		/// </summary>
		public void MoveDownloadedAssetToTemp()
		{
			string source = Path.Combine(fileStorageManager.DefaultPath, AssetsLoadingConsts.ASSET_BUNDLE_FOLDER_PATH);
			source = Path.Combine(source, "Temp");

			string dest = Path.Combine(fileStorageManager.DefaultPath, AssetsLoadingConsts.ASSET_BUNDLE_FOLDER_PATH);

			fileStorageManager.MoveFiles(source, dest);
		}

		public void DeleteTempDirectory()
		{
			string path = Path.Combine(fileStorageManager.DefaultPath, AssetsLoadingConsts.ASSET_BUNDLE_FOLDER_PATH);
			path = Path.Combine(path, "Temp");
			fileStorageManager.DeleteDirectory(path);
		}

		public IEnumerator UpdateBundleInCachedMzAssetsWithDefault(string bundleName)
		{
			// Waits until the default manifest has been fetched before comparing.
			yield return CoroutineExecutor.StartCoroutine(LoadDefaultMZAssets(), null).coroutine;

			if (model.DefaultMZAssets != null && model.CachedMZAssets != null)
			{
				MZAssetsFile cachedFile;
				MZAssetsFile defaultFile;
				model.CachedMZAssets.files.TryGetValue(bundleName, out cachedFile);
				model.DefaultMZAssets.files.TryGetValue(bundleName, out defaultFile);

				// Only a bundle listed in both manifests is replaced. Saving also deletes unlisted
				// files, and clearing DefaultMZAssets makes the next call fetch it again.
				if (cachedFile != null && defaultFile != null)
				{
					model.CachedMZAssets.files[bundleName] = model.DefaultMZAssets.files[bundleName];
					SaveCachedMZAssets(model.CachedMZAssets);
					model.DefaultMZAssets = null;
				}
			}
		}

		public AssetBundle LoadTempAssetBundle(string bundleName)
		{
			string tempFolder = fileStorageManager.DefaultPath + "/" + AssetsLoadingConsts.ASSET_BUNDLE_FOLDER_PATH + "/Temp";
			if (!IsInsideFolder(tempFolder, bundleName))
			{
				logger.Log("bundle name does not resolve inside the temp folder: " + bundleName);
				return null;
			}
			string path = tempFolder + "/" + bundleName;
			long bytes = fileStorageManager.GetFileSize(path);
			logger.Log("temp bundle file size: " + bytes);
			// A file of 500 bytes or fewer returns null without being loaded.
			if (bytes > 500)
			{
				AssetBundle bundle = AssetBundle.LoadFromFile(path);
				return bundle;
			}
			return null;
		}

		void DeleteUnusedCachedBundles()
		{
			string cachedAssetPath = Path.Combine(fileStorageManager.DefaultPath, AssetsLoadingConsts.ASSET_BUNDLE_FOLDER_PATH);

			DirectoryInfo dir = new DirectoryInfo(cachedAssetPath);
			FileInfo[] info = dir.GetFiles();

			foreach (FileInfo f in info)
			{
				// The two config files are always kept; any other file the cached manifest does
				// not list is deleted.
				bool notMzassets = !f.Name.Equals(AssetsLoadingConsts.MZ_ASSETS_CONFIG);
				bool notMzConfig = !f.Name.Equals(AssetsLoadingConsts.MZ_OTA_CONFIG);
				if (notMzassets && notMzConfig && !model.CachedMZAssets.Exist(f.Name))
				{
					string relativePath = AssetsLoadingConsts.ASSET_BUNDLE_FOLDER_PATH + "/" + f.Name;
					fileStorageManager.DeleteFile(relativePath);
				}
			}
		}

		int GetTimeVersion(MZAssets mzAssets)
		{
			// For example, "1.2.345" gives 345; Int32.Parse throws if the last dot-separated part
			// is not an integer.
			string version = mzAssets.version;
			char[] separators = ".".ToCharArray();
			string[] arr = version.Split(separators);
			int timeVersion = Int32.Parse(arr[arr.Length - 1]);
			logger.Log("mz version timeVersion:" + timeVersion);
			return timeVersion;
		}

		T ParseJson<T>(string json)
		{
			T t = default(T);

			// An empty or null input is logged and returns default(T); the text "null"
			// deserializes to null for reference types.
			if (!string.IsNullOrEmpty(json))
			{
				t = JsonConvert.DeserializeObject<T>(json);
			}
			else
			{
				logger.Log("ParseJson() - could not parse empty string");
			}

			return t;
		}
	}
}
