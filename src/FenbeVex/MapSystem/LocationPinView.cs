/*
 * Drives one location pin on the map: it shows lock, cash and current-location markers from the
 * pin state, lists repeatable quests tied to this location, and on click either shows unlock
 * requirements or sends the player there. UpdateByState rebuilds the visuals each time and
 * destroys any earlier locked-info widget. On the same street, navigation moves the camera to the
 * door; otherwise it loads the street scene, or the location's own scene when only the pin is
 * unlocked and navigateOnlyToOpenLocation is set. LockedSelected is raised each time UpdateByState
 * runs in the locked-selected state.
 */
using Hollywood.Views.LocationSystem;
using Hollywood.Views.MapViews;
using FenbeVex.Game.QuestSystem;
using FenbeVex.Game.QuestSystem.Utilities;
using FenbeVex.IoC;
using FenbeVex.LocationSystem;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.Localization;
using FenbeVex.SceneSystem;
using FenbeVex.UI;
using FenbeVex.Utilities;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using FenbeVex.Game.ApplicationModels;

namespace FenbeVex.MapSystem
{
    public class LocationPinView : AbstractChangeLocationButtonView
    {
        [SerializeField] private StandardText text;
        [SerializeField] private GameObject lockImage;
        [SerializeField] private GameObject lockIcon;
        [SerializeField] private GameObject lockedInfo;
        [SerializeField] [Tooltip("now used as HitArea")] private GameObject pin;
        [SerializeField] private GameObject locationPin;

        [SerializeField]
        [Tooltip("You have to explisitly unlock internal and external locations to navigate. If only internal location is unlocked it will be used.")]
        private bool navigateOnlyToOpenLocation;

        [Inject] private PopUpManager popupManager;
        [Inject] private LocationSystemUtils locationUtils;
        [Inject] private ICameraManager cameraManager;
        [Inject] private GlobalViewModel globalViewModel;
        [Inject] private ILocalizationManager localization;

        public event Action<LocationPinView> LockedSelected;

        private GameObject lockedInfoInstance;

        private void Awake()
        {
            // Dependencies are injected first, and the whole pin is hidden when its location is
            // disabled.
            this.InjectMono();

            gameObject.SetActive(location.enabled);
        }

        private void Update()
        {
            // Runs every frame, so the label's rect width keeps matching its text's preferred
            // width while its height stays unchanged.
            var w = text.preferredWidth;
            text.rectTransform.sizeDelta = new Vector2(w, text.rectTransform.sizeDelta.y);
        }

        protected override void UpdateByState()
        {
            // Lock visuals are reset first so that each state turns on only what it needs.
            ShowActive(lockImage, false);
            ShowActive(lockIcon, false);

            if (lockedInfoInstance != null)
            {
                // The old widget is destroyed here because the LockedSelected case instantiates a
                // fresh one on every refresh; otherwise copies would pile up.
                Destroy(lockedInfoInstance);
                lockedInfoInstance = null;
            }

            ShowActive(pin, true);

            UpdateIcons();
            ShowActive(cashIcon, IsCashQuest);
            ShowActive(locationPin, IsAtLocation);

            switch (CurrentState)
            {
                case PinState.Locked:
                    // With navigateOnlyToOpenLocation off, the lock icon always shows. With it on,
                    // an unlocked street hides the icon even though the pin is Locked.
                    var buttonState = navigateOnlyToOpenLocation
                                      && locationModel.LocationUnlocked(location.street.id);
                    ShowActive(lockIcon, !buttonState);
                    break;
                case PinState.LockedSelected:
                    ShowActive(lockIcon, true);
                    // The requirements widget is shown before listeners are told of the selection.
                    ShowLockedInfo();
                    LockedSelected.Dispatch(this);
                    break;
            }
        }

        protected override bool CheckInFrontOfHouse => true;

        public override bool CheckStreet => true;

        /// <summary>
        /// Built lazily and cached. While the cached array is non-null it is returned unchanged, so
        /// quest state changes are not seen until it is cleared. Returns null without caching when
        /// there is no quests model.
        /// </summary>
        protected override QuestModel[] RepeatableQuestsAtLocation {
            get {
                if (repeatableQuestsAtLocation != null) return repeatableQuestsAtLocation;

                var quests = new List<QuestModel>();
                if (questsModel == null) return null;
                var repeatableQuests = questsModel.repeatableQuestsModel.Quests.FindAll(x => x.State == QuestStateEnum.Accepted).ToList();

                foreach (var r in repeatableQuests)
                {
                    var all = r.config.GetQuestSceneObjects();

                    var accepted = all.Find(x => x.state == QuestStateEnum.Accepted);
                    // A quest counts as here only if its accepted scene object is on this pin's
                    // street and in front of this pin's house.
                    var atTargetLocation = accepted.location == location.street && accepted.inFrontOfHouse == location.house;

                    if (atTargetLocation)
                    {
                        // Quests at the pin itself are listed only while the pin is Unlocked.
                        if (CurrentState == PinState.Unlocked)
                            quests.Add(r);
                    }
                    else
                    {
                        if (location.house != null)
                        {
                            // Otherwise the quest may sit in one of this house's rooms. It is
                            // listed once that room has been opened, whatever the pin state.
                            var room = location.house.rooms.Find(x => x == accepted.location);
                            if (room != null)
                            {
                                var atRoom = locationModel.LocationOpened(room.id);
                                if (atRoom) quests.Add(r);
                            }
                        }
                    }
                }

                repeatableQuestsAtLocation = quests.ToArray();
                return repeatableQuestsAtLocation;
            }
        }

        private void ShowLockedInfo()
        {
            // Parented to the pin without keeping its world position. The next UpdateByState
            // destroys it.
            lockedInfoInstance = Instantiate(lockedInfo, transform, false);

            var locationName = localization.Get(location.locationName);
            var reqest = locationUtils.GetRequirementInfo(location);
            var widget = lockedInfoInstance.As<LocationUnlockRequirementsWidget>();
            var levelMessage = locationUtils.GetLocationMessage(reqest);
            widget.SetData(locationName, reqest.characterIcon, reqest.requiredLevel, reqest.requirementIcon, levelMessage);
        }

        protected override void ChangeLocation()
        {
            TrackDetailed("Map House " + location.sceneName);

            // The map is hidden before either moving the camera or loading a scene.
            popupManager.Get<MapView>().Hide();
            if (IsInSameStreet)
            {
                // Same street: no scene is loaded; the camera moves to this location's door.
                cameraManager.MoveCameraToDoor(location, true);
            }
            else
            {
                var scene = location.street.SceneName;
                // Example: with the street locked and the pin unlocked, the location's own scene
                // is loaded. With both locked, the method returns with the map already hidden.
                if (navigateOnlyToOpenLocation)
                {
                    var sceneUnlocked = locationModel.LocationUnlocked(location.street.id);
                    var pinUnlocked = locationModel.LocationUnlocked(location.id);

                    if (!pinUnlocked && !sceneUnlocked)
                        return;

                    if (!sceneUnlocked)
                        scene = location.SceneName;
                }

                // The switch is marked player-induced, targets this location as the door, and the
                // scene opens through a coroutine from the game controller.
                sceneSwitchParams = new SceneSwitchParams(SceneSwitchType.PlayerInduced);
                sceneSwitchParams.sceneName = scene;
                sceneSwitchParams.door = location;
                CoroutineExecutor.StartCoroutine(gameController.OpenScene(sceneSwitchParams), null);
            }
        }

        public override void OnClick()
        {
            // Applies only when both the street and the pin are locked; the requirements shown are
            // the street's, not the pin's.
            if (navigateOnlyToOpenLocation && !locationModel.LocationUnlocked(location.street.id) &&
                !locationModel.LocationUnlocked(location.id))
            {
                var reqest = locationSystemUtils.GetRequirementInfo(location.street);
                var levelMessage = locationSystemUtils.GetLocationMessage(reqest);

                var levelReqViiew = popupManager.Show<LocationUnlockRequirementsPopup>(null, true, false, false, true);
                levelReqViiew.SetData(location.previewSprite, location.street.locationName, reqest.character,
                    reqest.requiredLevelText, reqest.requirementIcon, levelMessage);
            }
            else
            {
                // While a conversation is shown, the click only closes the map instead of
                // navigating.
                if (!globalViewModel.quests.ConversationShown)
                {
                    ChangeLocation();
                }
                else
                {
                    popupManager.Hide<MapView>();
                }
            }
        }
    }
}
