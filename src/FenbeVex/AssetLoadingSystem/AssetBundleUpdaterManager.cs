using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using Newtonsoft.Json;
using FenbeVex.Patterns;
using System.Diagnostics;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using Debug = UnityEngine.Debug;
using System.Collections.Generic;
using FenbeVex.Utilities;
using FenbeVex.DataStructures;
using FenbeVex.Core.Network;

#if UNITY_EDITOR
using UnityEditor;
#endif

namespace FenbeVex.AssetLoadingSystem
{
	public class AssetBundleUpdaterManager : ISingleton, Injectable, IManager, IAssetBundleUpdaterManager
	{
		[Inject]
		protected StartupConfigModel startupConfigModel;

		[Inject]
		private ILogger logger;

		[Inject]
		private ITransport transport;

		[Inject]
		private AssetBundleModel model;

		[Inject]
		protected AssetBundleUpdaterUtility updaterUtility = null;

		[Inject]
		private ITrackingUtilities trackingUtilities;

		private AssetLoadingView view;
		protected Action startLoadingAction = null;

		protected StartupConfig startupConfig;

		public void Init(Action startLoadingAction, AssetLoadingView view)
		{
			model.dictAssetBundleRefs = new Dictionary<string, AssetBundleRef>();
			this.startupConfig = startupConfigModel.UsingStartupConfig;
			this.startLoadingAction = startLoadingAction;
			this.view = view;
			this.view.Init();

			//for ota

			view.continueButton.onClick.AddListener(() =>
				{
					ContinueButtonClicked();
				});

			view.updateButton.onClick.AddListener(() =>
				{
					UpdateButtonClicked();
				});

			view.cleanCacheButton.onClick.AddListener(() =>
				{
					ClearCache();
				});

			view.startLoading.onClick.AddListener(() =>
				{
					StartUpdating();
				});

			view.continueButton.gameObject.SetActive(false);
			view.startGameButton.gameObject.SetActive(false);
			view.ActivateControlPanel(startupConfig.otaDebug);
			view.SetDownloadText(string.Empty);

			model.otaEnabled = startupConfig.otaEnabled;

			StartUpdating();
		}

		void StartUpdating()
		{
			view.updateButton.gameObject.SetActive(false);
			ClearValues();
			CoroutineExecutor.StartCoroutine(StartUpdatingCoroutine(), null);
		}

		protected virtual IEnumerator StartUpdatingCoroutine()
		{
			view.StartUpdating();
			Stopwatch stopwatch = new Stopwatch();
			stopwatch.Start();

			if (startupConfig.otaEnabled)
			{
				updaterUtility.LoadCachedOTAConfig();
				if (model.cachedOtaConfig == null)
				{
					throw new Exception("model.cachedOtaConfig is null");
				}

				if (MZVersion.GetAppVersion(false).IsHigherThan(model.cachedOtaConfig.version))
				{
					updaterUtility.DeleteAllChachedBundles();
				}
			}

			yield return CoroutineExecutor.StartCoroutine(updaterUtility.LoadDefaultMZAssets(), null).coroutine;
			if (model.DefaultMZAssets == null)
			{
				throw new Exception("model.defaultMZAssets is null");
			}

			if (startupConfig.otaEnabled)
			{
				updaterUtility.LoadCachedMZAssets();
				if (model.CachedMZAssets == null)
				{
					updaterUtility.SaveCachedMZAssets(model.DefaultMZAssets);
					model.DefaultMZAssets = null;
				}
				else
				{
					MZVersion cachedAssetVersion = new MZVersion();
					cachedAssetVersion.Init(model.CachedMZAssets.version);
					MZVersion defaultAssetVersion = new MZVersion();
					defaultAssetVersion.Init(model.DefaultMZAssets.version);

						bool isDefaultNewer = defaultAssetVersion.IsHigherThan(cachedAssetVersion);
						if (isDefaultNewer)
						{
							updaterUtility.SaveCachedMZAssets(model.DefaultMZAssets);
							model.DefaultMZAssets = null;
						}
				}

				if (model.CachedMZAssets == null)
				{
					throw new Exception("model.cachedMZAssets is null");
				}

				view.AddDebugText("OtaEnabled");
				yield return CoroutineExecutor.StartCoroutine(updaterUtility.LoadServerOtaConfig(), null).coroutine;
			}

			if (model.serverOtaConfig != null && !model.serverOtaConfig.otaEnabled)
			{
				model.otaEnabled = false;
				startupConfig.otaEnabled = false;
				startupConfig.otaDebug = false;
				view.ActivateControlPanel(false);
				model.serverOtaConfig = null;
			}

			if (model.serverOtaConfig != null && model.otaEnabled)
			{
				MZVersion appVersion = MZVersion.GetAppVersion(false);

				view.AddDebugText("serverOtaConfig");
				view.AddDebugText("Server OTA Config Version: " + model.serverOtaConfig.version.Number);
				view.AddDebugText("Server OTA Config Min Code Version: " + model.serverOtaConfig.minCodeVersionNumber);
				view.AddDebugText("Code Version: " + appVersion.Number);

				if (!appVersion.IsHigherThan(model.serverOtaConfig.minCodeVersionNumber) &&
					!appVersion.IsEqual(model.serverOtaConfig.minCodeVersionNumber))
				{
					view.AddDebugText("<< New Code Version Available >> " + model.serverOtaConfig.minCodeVersionNumber);
					MZVersion newVersion = new MZVersion();
					newVersion.Init(model.serverOtaConfig.minCodeVersionNumber);
					model.minCodeVersion = newVersion;
					model.serverOtaConfig = null; //this will show the continue but without going further
				}
				else
				{
					if (appVersion.IsHigherThan(model.serverOtaConfig.version.Number) ||
						 appVersion.IsEqual(model.serverOtaConfig.version.Number))
					{
						view.AddDebugText("<< OTA Config file is outdated >> " + model.serverOtaConfig.version.Number);
						model.serverOtaConfig = null; //this will show the continue but without going further
					}
				}
			}

			model.newAssetVersionAvailable = false;
			if (model.serverOtaConfig != null && model.cachedOtaConfig != null)
			{
				view.AddDebugText("Cached OTA Config Version: " + model.cachedOtaConfig.version.Number);
				if (model.serverOtaConfig.version.IsHigherThan(model.cachedOtaConfig.version))
				{
					model.newAssetVersionAvailable = true;
				}
			}

			if (model.newAssetVersionAvailable)
			{
				view.AddDebugText("newAssetVersionAvailable");
				startupConfigModel.AssetUrl = GetMzAssetUrl(model.serverOtaConfig.version.MzAssetUrl);
				view.AddDebugText("MzAssetUrl: " + startupConfigModel.AssetUrl);
				yield return CoroutineExecutor.StartCoroutine(updaterUtility.LoadServerMZAssets(), null).coroutine;
			}

			view.FinishLoading();
			if (model.ServerMZAssets != null)
			{
				view.AddDebugText("serverMZAssets");
				if (!startupConfig.otaDebug)
				{
					yield return CoroutineExecutor.StartCoroutine(DownloadAllNewBundles(), null).coroutine;
				}
			}
			UpdateView();
			trackingUtilities.TrackLoadingTiming(
				stopwatch.Elapsed,
				"Loading Asset Bundle Manifests (mzversion, mzassets)",
				"Startup");

			stopwatch.Stop();

			StartLoadingAutomatically();
		}

		private void ClearCache()
		{
			if (this.view != null)
			{
				view.SetStateText2("-", Color.gray);
			}

			model.CachedMZAssets = null;
			ClearValues();

			updaterUtility.DeleteAllChachedBundles();
		}

		protected void UpdateView()
		{
			if (model.minCodeVersion != null)
			{
				view.SetStateText1("Code update required", Color.red);
				view.continueButton.gameObject.SetActive(true);
				view.updateButton.gameObject.SetActive(false);
			}
			else
			{
				bool state1Activated = false;
				if (model.newAssetVersionAvailable)
				{
					view.SetStateText1("Asset update required", Color.red);
					state1Activated = DisplayBundles();
				}
				else
				{
					view.SetStateText1("All up to date", Color.green);
					state1Activated = false;
				}

				view.AddDebugText("Update Available: " + state1Activated);

				view.updateButton.gameObject.SetActive(state1Activated);
				view.continueButton.gameObject.SetActive(true);
			}
		}

		protected virtual void StartLoadingAutomatically()
		{
			if (!startupConfig.otaDebug)
			{
				StartLoading();
			}
		}

		protected void StartLoading()
		{
			view.continueButton.gameObject.SetActive(false);
			view.cleanCacheButton.gameObject.SetActive(false);
			view.updateButton.gameObject.SetActive(false);
			view.startLoading.gameObject.SetActive(false);
			ClearValues();

			Extension.Dispatch(startLoadingAction);
		}

		private bool DisplayBundles()
		{
			MZAssets serverMZAssets = model.ServerMZAssets != null ? model.ServerMZAssets : model.CachedMZAssets;
			MZAssets cachedMZAssets = model.UsingMZAssets;
			bool isBundleDifferent = false;

			if (model.ServerMZAssets != null && cachedMZAssets != null)
			{
				if (model.ServerMZAssets.files.Count == cachedMZAssets.files.Count)
				{
					foreach (KeyValuePair<string, MZAssetsFile> file in model.ServerMZAssets.files)
					{
						MZAssetsFile cachedFile;
						cachedMZAssets.files.TryGetValue(file.Key, out cachedFile);
						if (cachedFile != null)
						{
							if (!cachedFile.hash.Equals(file.Value.hash))
							{
								isBundleDifferent = true;
								break;
							}
						}
					}
				}
				else
				{
					isBundleDifferent = true;
				}
			}

			if (isBundleDifferent)
			{
				if (view.continueButton != null)
				{
					view.SetStateText1("Update Available", Color.red);
					view.continueButton.gameObject.SetActive(true);
					view.updateButton.gameObject.SetActive(true);
				}
			}
			else
			{
				if (model.ServerMZAssets == null)
				{
					view.SetStateText1("Offline", Color.red);
				}
				else
				{
					view.SetStateText1("All are Updated", Color.green);
				}
				view.updateButton.gameObject.SetActive(false);
				view.continueButton.gameObject.SetActive(true);
			}

			if (serverMZAssets != null)
			{
				List<MZAssetsFile> files = serverMZAssets.files.Values.ToList();

				PriorityQueue<DisplayBundle> sortedList = new PriorityQueue<DisplayBundle>();
				foreach (MZAssetsFile file in files)
				{
					string cachedHash = "NULL";
					string serverHash = "NULL";

					if (model.UsingMZAssets != null)
					{
						cachedHash = model.UsingMZAssets.GetHash(file.name);
					}

					if (model.ServerMZAssets != null)
					{
						serverHash = model.ServerMZAssets.GetHash(file.name);
					}

					DisplayBundle displayBundle = new DisplayBundle();
					displayBundle.name = file.name;
					displayBundle.cachedHash = cachedHash;
					displayBundle.serverHash = serverHash;

					if (cachedHash != serverHash)
					{
						sortedList.Enqueue(displayBundle, Priority.High);
					}
					else
					{
						sortedList.Enqueue(displayBundle, Priority.Normal);
					}
				}

				for (int i = sortedList.Count; i > 0; i--)
				{
					DisplayBundle displayBundle = sortedList.Dequeue();
					AssetBundleView viewBundle = view.AddAssetBundleView();
					viewBundle.SetData(displayBundle.name, displayBundle.cachedHash, displayBundle.serverHash);
				}
			}
			else
			{
				view.SetStateText1("MZAssets Loading Failed", Color.red);
			}

			return isBundleDifferent;
		}

		protected virtual string GetBundleUrl(string value)
		{
			string url = startupConfig.otaAssetsUrl + "/" + AssetsLoadingConsts.Platform.ToString() + "/" + AssetsLoadingConsts.ASSET_BUNDLE_FOLDER_PATH + "/" + value;
			return url;
		}

		protected virtual string GetMzAssetUrl(string value)
		{
			string url = startupConfig.otaAssetsUrl + "/" + AssetsLoadingConsts.Platform.ToString() + "/" + value;
			return url;
		}

		public IEnumerator DownloadAllNewBundles()
		{
			if (model.ServerMZAssets == null)
			{
				yield break;
			}
			view.StartUpdating();

			var newFiles = model.ServerMZAssets.files.FindAll(k => !updaterUtility.BundleExistInDefault(k.Value), null).ToList();

			newFiles = newFiles.FindAll(x => updaterUtility.BundleIgnored(x.Value.name) == false);

			int numberOfFiles = newFiles.Count;
			int downloaded = 0;
			float singleProgress = 0f;
			float bytesDownloaded = 0;
			float totalBytes = 0;
			foreach (KeyValuePair<string, MZAssetsFile> file in newFiles)
			{
				totalBytes += file.Value.size;
			}

			StartupConfig liveStartupConfig = StartupConfig.LiveStartupConfig;

			view.AddDebugText("Total Download Size: " + totalBytes/1024f + " kbs");
			foreach (KeyValuePair<string, MZAssetsFile> file in newFiles)
			{
				string bundleName = file.Value.name;
				string fileUrl = file.Value.url;
				if (string.IsNullOrEmpty(fileUrl))
				{
					fileUrl = bundleName;
				}
				string url = GetBundleUrl(fileUrl);

				logger.Log("download url: " + url);
				//save all the files to temporary folder first
				NetworkTask request = transport.Request(url, null, null, "application/json", 36000, 2);  // -- Timeout 10 hours

				yield return null;

				while (!request.isDone && string.IsNullOrEmpty(request.error))
				{
					if (view != null)
					{
						float processValue = ((request.progress / numberOfFiles) + singleProgress);
						bytesDownloaded = Mathf.Ceil((processValue * totalBytes) / 1024);
						string bundleDisplayName = liveStartupConfig.GetBundleDisplayName(bundleName, logger);
						view.SetDownloadText("Downloading " + bundleDisplayName + " " + bytesDownloaded + " kbs");
						view.SetSlider(processValue);
					}

					yield return null;
				}

				if (!string.IsNullOrEmpty(request.error))
				{
					logger.Log("file download error: " + request.error);
					break;
				}
				else
				{
					byte[] data = request.bytes;
					updaterUtility.SaveDownloadedAssetToTemp(data, bundleName);
				}

				{
					AssetBundle bundle = updaterUtility.LoadTempAssetBundle(bundleName);
					if (bundle != null)
					{
						downloaded++;
						singleProgress = (float)downloaded / numberOfFiles;
						bundle.Unload(true);
					}
					else
					{
						logger.Log("AssetBundle is null. The downloaded file is not an AssetBundle. " + bundleName + " : " + fileUrl);
						Clean();
						break;
					}
				}
				Clean();
			}

			//all are downloaded
			if (numberOfFiles > 0 && downloaded == numberOfFiles)
			{
				updaterUtility.MoveDownloadedAssetToTemp();
				updaterUtility.SaveCachedOTAConfig(model.serverOtaConfig);
				updaterUtility.SaveCachedMZAssets(model.ServerMZAssets);
			}

			//delete the temporary folder
			updaterUtility.DeleteTempDirectory();
			view.FinishLoading();
		}

		void Clean()
		{
			Resources.UnloadUnusedAssets();
			GC.Collect();
			GC.WaitForPendingFinalizers();
		}

		void ContinueButtonClicked()
		{
			StartLoading();
		}

		void UpdateButtonClicked()
		{
			CoroutineExecutor.StartCoroutine(UpdateButtonCoroutine(), null);
		}

		IEnumerator UpdateButtonCoroutine()
		{
			yield return CoroutineExecutor.StartCoroutine(DownloadAllNewBundles(), null).coroutine;
			StartUpdating();
		}

		protected void ClearValues()
		{
			model.ServerMZAssets = null;
			model.serverOtaConfig = null;

			Clean();
		}
	}

	public class AssetLoadingInfo
	{
		public float totalBytes;
		public float bytesDownloaded;
		public float singleProgress;
		public int numberOfFiles;
	}
}
