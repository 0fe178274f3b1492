/*
 * Points at a pin on the open global map while the quest does not leave the search to the player.
 * The target location is the configured uiItemLocation for UI-click goals and the first quest
 * scene object's location otherwise. The pin chosen is an unlocked one, either for that location
 * or for a location that has it as its street. Input is limited to the map background, the target
 * and its direct children, and the back button is reported as blocked.
 */
using System.Collections.Generic;
using Hollywood.Views.MapViews;
using FenbeVex.Core.Patterns.Tuples;
using FenbeVex.Game;
using FenbeVex.Game.QuestSystem.Utilities;
using FenbeVex.LocationSystem;
using FenbeVex.MapSystem;
using FenbeVex.Localization;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace FenbeVex.QuestEngine.Tutorial.TutorialHelperStates
{
    public class TutorialHelperStateGlobalMapNavigation : TutorialHelperState
    {
        public TutorialHelperStateGlobalMapNavigation() : base()
        {

        }

        public override bool isActive(TutorialStateSensors sensors, out RectTransform targetObject)
        {
            if (sensors.quest.config.playerFindLocation == false && sensors.viewModel.GlobalMapShown)
            {
                QuestSceneObjects currentQuestSceneObject = sensors.allQuestSceneObjects.First();

                if (currentQuestSceneObject != null)
                {
                    LocationConfig targetLocation;
                    if (sensors.quest.config.goalType == QuestGoalType.ClickUI)
                    {
                        targetLocation = sensors.quest.config.uiItemLocation;
                    }
                    else
                    {
                        targetLocation = currentQuestSceneObject.location;
                    }
                    
                    MapView mapView = sensors.popUpManager.Get<MapView>();

                    LocationPinView[] locationPinViews = mapView.Locations;
                    // Pins qualify only if they are unlocked and are either the target itself or a
                    // location whose street is the target; a street target, for example, admits
                    // each unlocked house on it.
                    var locations = locationPinViews.FindAll(x =>
                    {
                        var unlocked = sensors.locationsModel.GetLocationState(x.Location).state == LocationState.Unlocked;
                        return unlocked && (x.Location == targetLocation || x.Location.street == targetLocation);
                    }).ToList();
                    // Keys the target's own pin at 100 and the rest at 0 before First picks one.
                    locations.CustomOrderBy(x => x.Location == targetLocation ? 100 : 0);
                    LocationPinView locationToTap = locations.First();

                    if (locationToTap != null)
                    {
                        targetObject = locationToTap.transform.As<RectTransform>();
                        return true;
                    }
                }
            }

            targetObject = null;
            return false;
        }

        public override string GetHelperText(QuestModel quest, TutorialStateSensors sensors)
        {
            TutorialQuestText texts = quest.config.tutorialQuestTexts;
            var tapLocationOnMapText = !string.IsNullOrEmpty(texts.tapLocationOnMap) ? texts.tapLocationOnMap : "tutorial.step.tap_location_on_map";
            return tapLocationOnMapText.Translate();
        }

        public override bool IsSwipeArrowActive(TutorialStateSensors sensors)
        {
            return true;
        }

        public override bool ShouldBlockInput(TutorialStateSensors sensors)
        {
            return true;
        }

        /// <summary>
        /// Reports the back button as blocked every time while this state is in use.
        /// </summary>
        public override bool BackButtonBlocker()
        {
            return true;
        }

        public override HashSet<GameObject> AllowedInputObjects(TutorialStateSensors sensors, bool addRaycastImagesInChildren)
        {
            // GameObject.Find returns only an active object with this name, or null when none is
            // found.
            GameObject map = GameObject.Find("MapBackground");

            var overrideObj = new List<GameObject>();
            overrideObj.Add(map);
            overrideObj.Add(sensors.viewModel.TutorialTargetObject.gameObject);
            // Only direct children are added, not deeper descendants; turning the list into a set
            // removes repeats.
            for (int i = 0; i < sensors.viewModel.TutorialTargetObject.childCount; i++)
            {
                overrideObj.Add(sensors.viewModel.TutorialTargetObject.GetChild(i).gameObject);
            }

            return overrideObj.ToHashSet();
        }
    }
}
