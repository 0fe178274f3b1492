using UnityEngine;
using Hollywood.Views.QuestsViews.Repeatable;
using FenbeVex.IoC;
using Hollywood.Views.QuestsViews;
using FenbeVex.QuestEngine.UI;
using System.Collections.Generic;
using FenbeVex.Core.Patterns.Tuples;
using FenbeVex.Game.PlayerImageSystem;
using FenbeVex.IoC.MCVS;
using FenbeVex.LocationSystem;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.SceneSystem;
using FenbeVex.Utilities;
using UnityEngine.UI;

namespace FenbeVex.QuestEngine.Tutorial.TutorialHelperStates
{
    /// <summary>
    /// The Tutorial State interface
    /// </summary>
    public abstract class TutorialHelperState: Injectable, IUtility
    {
        /// <summary>
        /// Set through SetAnimationPrefab and shared by every call to GetAnimationPrefab on this
        /// instance.
        /// </summary>
        GameObject prefab;
        public abstract bool isActive(TutorialStateSensors sensors, out RectTransform targetObject);

        public abstract string GetHelperText(QuestModel quest, TutorialStateSensors sensors);
        public virtual bool ShouldUseRightHelperTextSidebar(TutorialStateSensors sensors) { return false; }
        public virtual bool ShouldBlockInput(TutorialStateSensors sensors) { return false; }
        public virtual bool IsSwipeArrowActive(TutorialStateSensors sensors) { return false; }
        public virtual bool HasFingerTapAnimation(TutorialStateSensors sensors) { return false; }
        public virtual bool BackButtonBlocker() { return false; }
        public virtual bool CanSwipeCamera() { return true; }

        public virtual HashSet<GameObject> AllowedInputObjects(TutorialStateSensors sensors
            , bool addRaycastImagesInChildren = false
        )
        {
            var target_object = sensors.viewModel.TutorialTargetObject;
            // With no current tutorial target there is no allow-list; a null return is different
            // from an empty set.
            if (target_object == null) return null;

            //this is for Images that are NOT menuSelectable
            if (!addRaycastImagesInChildren)
            {
                // Default mode allows the target and every descendant with a RectTransform, which
                // includes Text objects.
                var allowedObjects = new HashSet<GameObject>(target_object.gameObject.GetComponentsInChildren<RectTransform>().Select(x => x.gameObject));
                allowedObjects.Add(target_object.gameObject);
                return allowedObjects;
            }
            //HIGHLIGHT: this is for menuSelectable. For Menu selectables I need to check:
            //1. the target_object itself because ALSO menuSelectable allow clicking on the object itself
            //2. the children that have Image.raycastTarget = true, so the Image like TentacleCloseButtons are not clickble
            //3. if the childrens are Text  I don't add them, so text are not clickable
            //these objects forced to be clickable
            var childrensNeedRayCastTarget = new List<GameObject>();
            // In raycast mode only the target itself and Image children with raycastTarget set are
            // allowed, so child Text is not clickable.
            childrensNeedRayCastTarget.Add(target_object.gameObject);

            var getAllChildrenAnImage = target_object.gameObject.GetComponentsInChildren<Image>();
            foreach (var child in getAllChildrenAnImage)
            {
                if (child.raycastTarget)
                {
                    childrensNeedRayCastTarget.Add(child.gameObject);
                }
            }
            return childrensNeedRayCastTarget.ToHashSet() ;
        }

        public virtual void SetAnimationPrefab(GameObject prefab)
        {
            this.prefab = prefab;
        }

        public virtual GameObject GetAnimationPrefab(TutorialStateSensors sensor)
        {
           return prefab;
        }

        public virtual RectTransform GetTargetObject(TutorialStateSensors sensors) { return null; }

        protected RectTransform GetMapButton()
        {
            var mapButton = GameObject.Find("MapButton");
            if (mapButton != null)
            {
                // A zero world scale is treated as hidden. A scale of 0 on any parent gives a
                // lossy x of 0, so scaled-away parents are caught as well.
                if (mapButton.transform.lossyScale.x != 0f)//HIGHLIGHT this is the way to check if is active in hierarchy also the paret are active
                {
                    return mapButton.As<RectTransform>();
                }
            }
            return null;
        }
        protected RectTransform GetDressUpButton()
        {
            // Unlike GetMapButton, there is no visibility check here, so an object that is found
            // but hidden is still returned.
            var dressUpButton = GameObject.Find("DressUpButton");
            if (dressUpButton != null)
            {
                return dressUpButton.As<RectTransform>();
            }
            return null;
        }

        protected RectTransform GetDecoButton()
        {
            var decoButton = GameObject.Find("HomeImageButton");
            if(decoButton != null)
            {
                return decoButton.As<RectTransform>();
            }
            return null;
        }

        public bool PlayerIsInsideHouse(TutorialStateSensors sensors)
        {
            var locations = sensors.config.Locations.locations;
            var currentLocation = locations.Find(x => x.SceneName == sensors.curSceneName);
            // Throws if no configured location matches the current scene name, because Find then
            // returns null.
            return currentLocation.outdoor == false;
        }

        public IDoorView GetDoorToTargetLocation(LocationConfig targetLocation, TutorialStateSensors sensors)
        {
            // Returns null when no door leads to targetLocation.
            var doors = sensors.viewModel.Doors;
            var door = doors.Find(d => d.Location == targetLocation);
            return door;
        }

        /// <summary>
        /// Gets the location of core into tuples
        /// v1 = core
        /// v2 = street
        /// </summary>
        /// <param name="sensors">The sensors struct used for accessing game information.</param>
        /// <returns>
        /// tuple with the core location and its street
        /// </returns>
        public MZTuple<LocationConfig, LocationConfig> GetLocations(TutorialStateSensors sensors)
        {
            LocationConfig locationOnCore = null;
            LocationConfig locationOnStreet = null;
            // First is FenbeVex.Utilities' extension: an empty array gives null. ClickUI quests do
            // not use the value.
            var firstQuestSceneObject = sensors.allQuestSceneObjects.First();
            if (sensors.quest.config.goalType == QuestGoalType.ClickUI)
            {

                locationOnCore = sensors.quest.config.uiItemLocation;
                if (locationOnCore != null)
                {
                    locationOnStreet = locationOnCore.street;
                }
            }
            else
            {
                if (firstQuestSceneObject != null)
                {
                    locationOnCore = firstQuestSceneObject.location;
                    // Assumes every scene object's location is set; street may be null, and
                    // callers get it back as is.
                    locationOnStreet = locationOnCore.street;
                }
            }


            return new MZTuple<LocationConfig, LocationConfig>(locationOnCore, locationOnStreet);
        }
    }
}
