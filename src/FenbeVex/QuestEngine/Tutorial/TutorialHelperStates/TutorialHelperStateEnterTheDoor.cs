/*
 * Guides the player from the current location toward the quest's target location by pointing, in
 * turn, at the global map button, the exit button, a navigation drop-down entry or a door.
 * isActive walks these cases in order and stores the text it picked in helperText, so
 * GetHelperText reflects only the latest isActive call. GetLocationToTraverseTo narrows the
 * current exits from GetCurrentLocations to those that lead toward the target. IsDoorMode, which
 * is true outdoors with the drop-down closed, chooses between door and navigation targets and also
 * drives the swipe arrow and the finger tap.
 */
using System.Collections.Generic;
using Hollywood.Views.LocationSystem;
using Hollywood.Views.NavigationSystem;
using FenbeVex.Core.Patterns.Tuples;
using FenbeVex.Game;
using FenbeVex.Game.QuestSystem;
using FenbeVex.Game.QuestSystem.Utilities;
using FenbeVex.LocationSystem;
using FenbeVex.Localization;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.QuestEngine.Tutorial.TutorialHelperStates
{
    public class TutorialHelperStateEnterTheDoor : TutorialHelperState
    {
        /// <summary>
        /// Key or literal chosen by the last isActive call; each inactive branch resets it to null.
        /// </summary>
        private string helperText;

        public TutorialHelperStateEnterTheDoor() : base()
        {

        }

        public override bool isActive(TutorialStateSensors sensors, out RectTransform targetObject)
        {
            // Any overlay, or quest scene objects already present, makes this step inactive.
            bool popUpIsActive = sensors.viewModel.GlobalMapShown ||
                                 sensors.currentQuestSceneObjects.Length != 0 ||
                                 sensors.viewModel.quests.PhoneIsRinging ||
                                 sensors.viewModel.quests.ConversationShown;

            if (popUpIsActive)
            {
                targetObject = null;
                helperText = null;
                return false;
            }

            var currentLocationConfig = sensors.locationConfig.GetLocationConfig(sensors.locationsModel.CurrentLocationId);
            // When the player is to find the location alone, the step stays off, except in status
            // tutorials whose last hidden popup was something other than
            // LocationUnlockRequirementsPopup.
            if (sensors.quest.config.playerFindLocation &&
                !(sensors.quest.config.IsStatusTutorial() && sensors.questsManagerTutorial.lastHidePopupName != typeof(LocationUnlockRequirementsPopup)))
            {
                targetObject = null;
                helperText = null;
                return false;
            }

            LocationConfig selectedLocation = null;
            bool endOnNavigationCard = false;
            LocationConfig targetLocation = GetLocations(sensors).v1;

            if (targetLocation == null)
            {
                targetObject = null;
                helperText = null;
                return false;
            }

            // The player already stands in the target location, so there is nowhere to walk to.
            if (currentLocationConfig == targetLocation)
            {
                targetObject = null;
                helperText = null;
                return false;
            }

            bool useMap = sensors.quest.config.forceUseMapInTutorial;
            bool isInsideHouse = PlayerIsInsideHouse(sensors);
            // True only when the target's street is the current location itself, for example when
            // the player is outdoors on the street that holds the target room.
            bool currentAndTargetLocationIsOnSameStreet = targetLocation.street == currentLocationConfig;
            IDoorView doorToTargetLocation = GetDoorToTargetLocation(targetLocation, sensors);
            // The map button is chosen only when the config forces the map, the player is not
            // inside a house, no door leads straight to the target and the current location is not
            // the target's street; if the button is missing, the door and navigation search below
            // still runs.
            if (useMap && !isInsideHouse && doorToTargetLocation == null && !currentAndTargetLocationIsOnSameStreet)
            {
                RectTransform mapButton = GetMapButton();
                if (mapButton != null)
                {
                    targetObject = mapButton;
                    TutorialQuestText texts = sensors.quest.config.tutorialQuestTexts;
                    helperText = !string.IsNullOrEmpty(texts.openMap) ? texts.openMap : "tutorial.step.open_global_map";
                    return true;
                }

            }

            QuestSceneObjects currentQuestSceneObject = sensors.allQuestSceneObjects.First();

            var doorViews = Object.FindObjectsOfType<DoorView>();

            if (currentQuestSceneObject != null)
            {
                IList<LocationConfig> locations = GetCurrentLocations(currentLocationConfig, sensors);
                bool mapIsAvaliable = GetMapButton() != null;

                // v1 is the location to head for, and v2 tells the drop-down branch to stop on the
                // navigation card that has no location.
                MZTuple<LocationConfig, bool> locationNavigationData = GetLocationToTraverseTo(sensors, locations, useMap, mapIsAvaliable, isInsideHouse);

                selectedLocation = locationNavigationData.v1;
                endOnNavigationCard = locationNavigationData.v2;
            }

            if (selectedLocation != null)
            {
                // Doors scaled to zero are dropped, so a hidden door is never picked as the
                // target.
                doorViews = doorViews.FindAll(x => x.transform.localScale != Vector3.zero).ToArray();

                if (IsDoorMode(sensors) == false)
                {
                    if (sensors.navigationManager.DropDownOpened == false)
                    {
                        // Indoors with the drop-down closed, the way out is the exit button, which
                        // is looked up by GameObject name.
                        GameObject exitButton = GameObject.Find("ExitButton");

                        if (exitButton != null)
                        {
                            targetObject = exitButton.As<RectTransform>();
                            TutorialQuestText texts = sensors.quest.config.tutorialQuestTexts;
                            helperText = !string.IsNullOrEmpty(texts.exitTheLocation) ? texts.exitTheLocation : "tutorial.step.exit_the_location";
                            return true;
                        }
                    }
                    else
                    {
                        var navViews = Object.FindObjectsOfType<NavigationView>();

                        // The location-less navigation view is used only when
                        // GetLocationToTraverseTo found no candidate and no map button, and it
                        // carries the open-map text.
                        var desierdToiletIsFound = navViews.Find(x => x.Location == null);
                        if (endOnNavigationCard && desierdToiletIsFound != null)
                        {
                            targetObject = desierdToiletIsFound.As<RectTransform>();
                            TutorialQuestText texts = sensors.quest.config.tutorialQuestTexts;
                            helperText = !string.IsNullOrEmpty(texts.openMap) ? texts.openMap : "tutorial.step.open_global_map";
                            return true;
                        }

                        // Otherwise the entry for the target itself or for the chosen step is
                        // taken; the helper text here is a plain sentence with the navigation
                        // name, and it is passed through Translate later like the keys.
                        NavigationView selectedNavView = navViews.Find(x => x.Location == targetLocation || x.Location == selectedLocation);
                        if (selectedNavView != null)
                        {
                            targetObject = selectedNavView.As<RectTransform>();
                            helperText = $"Select {selectedNavView.Location.locationNavigationName}";
                            return true;
                        }
                    }
                }
                else
                {
                    // When several visible doors lead to the chosen location, the last one in the
                    // list is targeted.
                    List<DoorView> doors = doorViews.FindAll(x => x.Location == selectedLocation).ToList();
                    var doorToLocation = doors.Last();

                    if (doorToLocation != null)
                    {
                        targetObject = doorToLocation.As<RectTransform>();
                        helperText = $"Select {selectedLocation.locationName}";
                        return true;
                    }
                }
            }

            targetObject = null;
            helperText = null;
            return false;
        }

        /// <summary>
        /// Returns the next location to go to and whether the route ends on the location-less
        /// navigation card. Status tutorials may use locked exits, while other quests use only
        /// unlocked ones. An exit qualifies if it is the target, the second location from
        /// GetLocations, a place whose street is the target, or, when not inside a house, a
        /// location whose house rooms include the target. Example: with unlocked exits [Cafe, House
        /// A], target Kitchen in House A and isInsideHouse false, only House A qualifies and is
        /// returned with false.
        /// </summary>
        private MZTuple<LocationConfig, bool> GetLocationToTraverseTo(TutorialStateSensors sensors, IEnumerable<LocationConfig> availableExits, bool useMap, bool mapAvailable, bool isInsideHouse)
        {
            MZTuple<LocationConfig, LocationConfig> targetLocations = GetLocations(sensors);
            LocationConfig targetLocation = targetLocations.v1;
            LocationConfig targetStreet = targetLocations.v2;
            
            IEnumerable<LocationConfig> possibleToExitTo = availableExits.FindAll(x => sensors.quest.config.IsStatusTutorial() || sensors.locationsModel.GetLocationState(x).state == LocationState.Unlocked);
            
            var possibleLocationsToExitTo =
                possibleToExitTo.FindAll(location =>
                                             location == targetLocation ||
                                             location == targetStreet || location.street == targetLocation ||
                                             location.house != null && location.house.rooms != null && location.house.rooms.Contains(room => room == targetLocation) && !isInsideHouse
                                        ).ToList();

            // Keys the exact target at 100 and every other candidate at 0 before Last below picks
            // one.
            possibleLocationsToExitTo.CustomOrderBy(x => x == targetLocation ? 100 : 0);

            // With no qualifying exit and no map button, the first outdoor exit is returned,
            // flagged to end on the navigation card.
            if (possibleLocationsToExitTo.Count == 0 && !mapAvailable)
            {
                var anyOutdoor = availableExits.Find(x => x.outdoor);
                return new MZTuple<LocationConfig, bool>(anyOutdoor, true);
            }

            var locationToExit = possibleLocationsToExitTo.Last();
            return new MZTuple<LocationConfig, bool>(locationToExit, false);
        }

        private IList<LocationConfig> GetCurrentLocations(LocationConfig currentLocationConfig, TutorialStateSensors sensors)
        {
            // Indoors the exits are the house's street plus every other room of the same house;
            // outdoors they are the locations behind the view model's doors.
            IList<LocationConfig> locations;
            if (currentLocationConfig.outdoor == false)
            {
                locations = new List<LocationConfig>();
                if (currentLocationConfig.street != null)
                    locations.Add(currentLocationConfig.street);
                if (currentLocationConfig.house != null && currentLocationConfig.house.rooms != null)
                    locations = locations.Concat(currentLocationConfig.house.rooms.FindAll(x => x != currentLocationConfig));
            }
            else
            {
                locations = sensors.viewModel.Doors.Select(x => x.Location).ToList();
            }

            return locations;
        }

        public override string GetHelperText(QuestModel quest, TutorialStateSensors sensors)
        {
            return helperText.Translate();
        }

        public override GameObject GetAnimationPrefab(TutorialStateSensors sensor)
        {
            return null;
        }

        public override bool IsSwipeArrowActive(TutorialStateSensors sensors)
        {
            return IsDoorMode(sensors);
        }

        /// <summary>
        /// Input is blocked only when the config both forces map use and sets restrictedMode.
        /// </summary>
        public override bool ShouldBlockInput(TutorialStateSensors sensors)
        {
            bool useMap = sensors.quest.config.forceUseMapInTutorial;
            return useMap && sensors.quest.config.restrictedMode;
        }

        public override bool HasFingerTapAnimation(TutorialStateSensors sensors)
        {
            // A finger tap is shown in every mode except door mode, where it appears only when the
            // current tutorial target is the map button.
            return IsDoorMode(sensors) == false || GetMapButton() == sensors.viewModel.TutorialTargetObject;
        }

        public bool IsDoorMode(TutorialStateSensors sensors)
        {
            var currentLocationConfig = sensors.locationConfig.GetLocationConfig(sensors.locationsModel.CurrentLocationId);
            return currentLocationConfig.outdoor && sensors.navigationManager.DropDownOpened == false;
        }
    }
}
