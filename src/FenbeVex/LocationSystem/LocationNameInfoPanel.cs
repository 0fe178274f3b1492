/*
 * Shows the name of where the player is, refreshed on each OnSecondUpdate tick and on every scene
 * load. Indoors it shows the current scene's localized name. Outdoors it shows the name of the
 * nearest door's location, so the label follows the player along the street. The text widget is
 * written only when the computed name changes, and both subscriptions are removed in OnDestroy.
 */
using FenbeVex.Game.ApplicationModels;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.Localization;
using FenbeVex.SceneSystem;
using FenbeVex.UI;
using FenbeVex.UserSystem;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.LocationSystem
{
    internal class LocationNameInfoPanel : View
    {
        [SerializeField] private StandardText text;
        
        [Inject]
        private ITimeProvider timeProvider;
        [Inject]
        private LocationSystemUtils util;
        [Inject]
        private GlobalViewModel globalViewModel;
        [Inject]
        private IScenesManager scenesManager;
        [Inject]
        private ILocalizationManager localization;
        
        private string currentClosestDoorName;
        
        public override void Init()
        {
            base.Init();

            scenesManager.OnSceneLoaded += HandleSceneLoaded;
            timeProvider.OnSecondUpdate += UpdateView;
        }

        /// <summary>
        /// Does nothing while no current scene config is set, which leaves the last label in place.
        /// </summary>
        private void UpdateView(float obj)
        {
            LocationConfig location = globalViewModel.CurrentSceneConfig;
            if (location != null)
            {
                // Shown as is, without localization, when outdoors with no door found, or when a
                // door asks for a street name that is empty.
                string locationName = "unknown location";
                
                if (location.outdoor == false)
                    locationName = localization.Get(location.locationName);
                else
                {
                    IDoorView nearestDoor = util.GetClosestDoor();
                    if (nearestDoor != null)
                    {
                        // A door flagged useDifferentNameOnStreet uses differentNameOnStreet
                        // instead of the location name. If that name is empty, a message is logged
                        // and the fallback text stays.
                        if (nearestDoor.Location.useDifferentNameOnStreet)
                        {
                            if (!string.IsNullOrEmpty(nearestDoor.Location.differentNameOnStreet))
                            {
                                locationName = localization.Get(nearestDoor.Location.differentNameOnStreet);
                            }
                            else
                            {
                                Debug.Log("Different Name to use on outdoor scene for " + nearestDoor.Location + " is null or empty.");
                            }
                        }
                        else
                        {
                            locationName = localization.Get(nearestDoor.Location.locationName);
                        }
                    }
                }
                
                // Caching the last name avoids rewriting the same text every second.
                if (currentClosestDoorName != locationName)
                {
                    currentClosestDoorName = locationName;
                    text.text = locationName;
                }
            }
        }

        /// <summary>
        /// Refreshes at once so a new scene does not wait for the next tick. UpdateView ignores its
        /// argument.
        /// </summary>
        private void HandleSceneLoaded(SceneSwitchParams obj)
        {
            UpdateView(0);
        }

        public override void UpdateWidgets()
        {
            base.UpdateWidgets();
        }

        protected override void OnDestroy()
        {
            if (scenesManager != null)
            {
                scenesManager.OnSceneLoaded -= HandleSceneLoaded;
            }

            if (timeProvider != null)
            {
                timeProvider.OnSecondUpdate -= UpdateView;
            }
            base.OnDestroy();
        }
    }
}
