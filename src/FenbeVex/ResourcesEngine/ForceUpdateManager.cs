/*
 * Checks whether the running app is older than a required minimum code version, and keeps a saved
 * comma-separated history of app versions. Init first records the current version in that history.
 * It then falls back to the stored minimum when the asset bundle model has none and saves any
 * nonzero minimum. When the app is below that minimum, it sets NewVersion and both version
 * strings.
 */
using System.Collections.Generic;
using FenbeVex.Utilities;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using FenbeVex.Patterns;
using FenbeVex.IoC;
using System;
using FenbeVex.ResourcesEngine;
using FenbeVex.AssetLoadingSystem;
using FenbeVex.StorageSystem;

namespace FenbeVex.ResourcesEngine
{
    public class ForceUpdateManager : ISingleton, IForceUpdateManager
    {
        [Inject] private IMZPlayerPrefs mzPlayerPrefs;
        [Inject] private AssetBundleModel assetBundleModel;
        public string MinCodeVersion {get; private set;}
		public string AppVersion {get; private set;}

        public bool NewVersion {get; private set;}


        public virtual void Init()
        {
			MZVersion appVersion = MZVersion.GetAppVersion (false);
            
            UpdatePreviousAppVersions(appVersion);

            // If no minimum came with the asset bundle model, the last saved one is loaded so the
            // check still applies.
            if (assetBundleModel.minCodeVersion == null) 
            {
                string minCodeVersion = mzPlayerPrefs.GetString ("MinCodeVersion");
                MZVersion minCodeVersionObject = new MZVersion();
                minCodeVersionObject.Init(minCodeVersion);
                assetBundleModel.minCodeVersion = minCodeVersionObject;
            }

            // A minimum of "0" counts as no minimum, so nothing is saved and NewVersion stays
            // false.
            if (assetBundleModel.minCodeVersion != null && assetBundleModel.minCodeVersion.Number != "0") {
                mzPlayerPrefs.SetString ("MinCodeVersion", assetBundleModel.minCodeVersion.Number);

				// Only a strictly lower app version is flagged; an equal or higher one passes.
				if (!appVersion.IsHigherThan(assetBundleModel.minCodeVersion) && !appVersion.IsEqual(assetBundleModel.minCodeVersion)) {
					MinCodeVersion = assetBundleModel.minCodeVersion.Number;
					AppVersion = appVersion.Number;
                    NewVersion = true;
				}
			} 
        }

        

        private void UpdatePreviousAppVersions(MZVersion appVersion)
        {
            List<string> previousVersions = PreviousAppVersions;
            
            // A version is appended only when it differs from the latest entry, so repeated
            // launches add nothing, but moving back to an earlier version adds it again.
            if (previousVersions.Last() != appVersion.Number)
            {
                previousVersions.Add(appVersion.Number);
                PreviousAppVersions = previousVersions;
            }
            
        }

        /// <summary>
        /// Each get parses the saved string into a new list, so edits to it persist only when
        /// assigned back through the setter.
        /// </summary>
        public List<string> PreviousAppVersions
        {
            get
            {
                List<string> previousVersions;
                string previousVersionsString = mzPlayerPrefs.GetString ("PreviousAppVersions");
                
                if(String.IsNullOrEmpty(previousVersionsString))
                {
                    previousVersions = new List<string>();
                }
                else
                {
                    previousVersions = previousVersionsString.Split(',').ToList();
                }

                return previousVersions;
            }

            set
            {
                string stringVersions = string.Join(",", value.ToArray());
                mzPlayerPrefs.SetString ("PreviousAppVersions", stringVersions);
            }
        }

        public virtual string VersionHistory
        {
            get
            {
                return String.Join(",", PreviousAppVersions.ToArray());
            }
        }
        
    }
}
