/*
 * Turns navigation, mouse and UI click events into movement between locations. Clicking a door on
 * the canvas or the exit button on the HUD either opens a drop-down of reachable rooms or acts on
 * a single door according to its pin state. BuildDropDownMenu fills the slots of a drop-down panel
 * with one view per visible room. It remembers that panel so RemoveTheMenu can clear it, and both
 * menu paths treat a true result from RemoveTheMenu as closing an already open menu. TryToOpenDoor
 * then shows a purchase or requirements popup, unlocks the location, or enters it. A one-second
 * click block and a one-shot flag keep stray clicks from acting on the menu or closing it at once.
 */
using System.Collections;
using System.Collections.Generic;
using FenbeVex.CheckpointSystem;
using FenbeVex.Controller;
using FenbeVex.Core.Patterns.Tuples;
using FenbeVex.Core.UI;
using FenbeVex.Game;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.CareerSystem;
using FenbeVex.Game.Characters;
using FenbeVex.Game.Events;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex.IoC.MCVS;
using FenbeVex.Localization;
using FenbeVex.LocationSystem;
using FenbeVex.Patterns;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.RomanceSystem;
using FenbeVex.SceneSystem;
using FenbeVex.UI;
using FenbeVex.UserSystem;
using FenbeVex.Utilities;
using UnityEngine;
using Hollywood.Configs;
using Hollywood.Views;
using Hollywood.Views.LocationSystem;
using Hollywood.Views.MapViews;
using Hollywood.Views.NavigationSystem;

namespace FenbeVex.NavigationSystem
{
    public class NavigationManager : ISingleton, Injectable, IManager, INavigationManager
    {
        [Inject] private IWidgetManager widgetManager;
        [Inject] private IGameController gameController;
        [Inject] private ICameraManager cameraManager;
        [Inject] private NavigationUtility navigationUtility;
        [Inject] private LocationModel locationModel;
        [Inject] private LocationConfigCollection locationConfig;
        [Inject] private GlobalViewModel viewModel;
        [Inject] private PopUpManager popUpManager;
        [Inject] private ICheckpointModel checkpointModel;
        [Inject] private IQuestsModel questsModel;
        [Inject] private IQuestUtilities questUtils;
        [Inject] private UserDataModel userDataModel;
        [Inject] private ICommandExecutor commandExecutor;
        [Inject] private ILocalizationManager localizationManager;
        [Inject] private LocationSystemUtils locationSystemUtils;
        [Inject] private IScenesManager scenesManager;
        [Inject] private ITimeProvider timeProvider;
        [Inject] private IEventManager eventManager;
        [Inject] private IRomanceModel romanceModel;
        [Inject] private Config config;
        [Inject] private ICareerModel careerModel;
        /// <summary>
        /// Kept across calls and used only to compute the map button's quest notification when a
        /// drop-down contains the map slot.
        /// </summary>
        private MapButtonViewModel mapButonViewModel = new MapButtonViewModel();
        /// <summary>
        /// The drop-down panel whose child slots were filled by the last BuildDropDownMenu; null
        /// means no menu is considered open.
        /// </summary>
        private Transform currentOpenDropDownPanel;
        /// <summary>
        /// Set when a menu is built so the mouse event for that same click is swallowed instead of
        /// closing the menu; MouseEventHandler clears it on the next mouse event of any type.
        /// </summary>
        private bool doorButtonClicked;
        /// <summary>
        /// Raised by any non-navigation UI click and cleared by ResetBlockClick about one second
        /// later; while raised, TryToOpenDoor only closes the menu and does nothing else.
        /// </summary>
        private bool blockClick = false;
        private CoroutineExecutor.CoroutineItem resetBlockClickCoroutine;

        public bool DropDownOpened => currentOpenDropDownPanel != null;

        /// <summary>
        /// Must be paired with Uninit, which removes the same three listeners, the scene handler
        /// and the reset coroutine.
        /// </summary>
        public void Init()
        {
            eventManager.AddListener<NavigationEvent>(NavigationEventHandler);
            eventManager.AddListener<MouseEvent>(MouseEventHandler);
            eventManager.AddListener<UIClickEvent>(UIClickEventHandler);
            scenesManager.OnSceneLoaded += HandleSceneLoaded;
            resetBlockClickCoroutine = CoroutineExecutor.StartCoroutine(ResetBlockClick());
        }

        private void UIClickEventHandler(UIClickEvent e)
        {
            if (!e.navigation)
            {
                blockClick = true;
            }
        }

        /// <summary>
        /// Runs for the manager's whole lifetime. Each frame it checks the flag, and once it sees
        /// the flag raised it waits one second and clears it, so a click arriving mid-wait does not
        /// extend the block.
        /// </summary>
        private IEnumerator ResetBlockClick()
        {
            while (true)
            {
                if (blockClick)
                {
                    yield return new WaitForSeconds(1);
                    blockClick = false;
                }
                else
                {
                    yield return null;
                }
            }
        }

        public void Uninit()
        {
            eventManager.RemoveListener<NavigationEvent>(NavigationEventHandler);
            eventManager.RemoveListener<MouseEvent>(MouseEventHandler);
            eventManager.RemoveListener<UIClickEvent>(UIClickEventHandler);
            scenesManager.OnSceneLoaded -= HandleSceneLoaded;
            CoroutineExecutor.StopCoroutine(resetBlockClickCoroutine);
        }

        /// <summary>
        /// When a scene finishes loading and a current location exists, writes a checkpoint named
        /// after the scene with value 1, but only if no checkpoint keyed by the location id exists
        /// yet.
        /// </summary>
        protected virtual void HandleSceneLoaded(SceneSwitchParams obj)
        {
            string locationId = locationModel.CurrentLocationId;

            if (locationId != null)
            {
                if (!checkpointModel.HasCheckpoint(locationId))
                {
                    commandExecutor.Execute(new UpdateCheckpointCommand(obj.sceneName, 1));
                }
            }
        }

        /// <summary>
        /// A LeftUp with no popup open closes any drop-down, unless this is the event right after a
        /// menu was built. The flag is cleared regardless of event type, so it only ever skips one
        /// event.
        /// </summary>
        private void MouseEventHandler(MouseEvent e)
        {
            if (!doorButtonClicked)
            {
                if (e.type == MouseEvent.MouseEventType.LeftUp)
                {
                    if (!popUpManager.IsAnyPopupActive)
                    {
                        RemoveTheMenu();
                    }
                }
            }

            doorButtonClicked = false;
        }

        /// <summary>
        /// All navigation input is ignored while the quest interaction flag on the view model is
        /// set.
        /// </summary>
        protected virtual void NavigationEventHandler(NavigationEvent e)
        {
            if (viewModel.quests.QuestInteraction2)
            {
                return;
            }

            switch (e.type)
            {
                //Canvas
                case NavigationEvent.NavigationEventType.DoorClicked:
                    TryToOpenCanavasNavigationMenu(e.doorView, e.dropDownPanel);
                    break;
                //HUD
                case NavigationEvent.NavigationEventType.NavigationButtonClicked:
                    // HUD navigation buttons pass fromDropDown, so a location that is ready to be
                    // unlocked is also entered on the same click.
                    TryToOpenDoor(e.doorView, e.dropDownPanel, true);
                    break;
                case NavigationEvent.NavigationEventType.ExitLocationClicked:
                    TryToOpenHudNavigationMenu(e.dropDownPanel);
                    break;
                case NavigationEvent.NavigationEventType.MapClicked:
                    TryToOpenMap();
                    break;
            }
        }

        protected void TryToOpenMap()
        {
            RemoveTheMenu();

            viewModel.GlobalMapShown = true;
            popUpManager.Show<MapView>(screenOverlay: true);
        }

        /// <summary>
        /// Acts as a toggle: if a menu was open it is only closed. Otherwise the list is built in a
        /// fixed order: an optional null map slot, the street, then the house's other rooms. For
        /// example, in room A of a house with rooms A, B and C, with a street and the ShowMapButton
        /// checkpoint at 1, the list is [null, street, B, C].
        /// </summary>
        protected void TryToOpenHudNavigationMenu(Transform dropDownPanel)
        {
            var currentLocationConfig = locationConfig.GetLocationConfig(locationModel.CurrentLocationId);
            var removed = RemoveTheMenu();

            if (!removed)
            {
                List<LocationConfig> allowedDoors = new List<LocationConfig>();

                if (currentLocationConfig.street != null)
                {
                    checkpointModel.Get("ShowMapButton", out var cp);
                    if (cp != null && cp.value == 1)
                    {
                        allowedDoors.Add(null);
                    }
                    allowedDoors.Add(currentLocationConfig.street);
                }

                if (currentLocationConfig.house != null && currentLocationConfig.house.rooms != null)
                {
                    // Excludes the current room so the player is not offered the location they are
                    // already in.
                    allowedDoors = allowedDoors.Concat(currentLocationConfig.house.rooms.FindAll(x => x != currentLocationConfig));
                }
                
                var rooms = GetVisibleRooms(allowedDoors.ToArray());
                // A single remaining entry sets the click argument, which opens that door
                // immediately instead of showing a one-item menu.
                BuildDropDownMenu<NavigationHUDView>(rooms, dropDownPanel, true, rooms.Length == 1);
            }
        }

        /// <summary>
        /// Outdoor doors, locked doors and doors ready to be unlocked never show a room menu; they
        /// go straight to TryToOpenDoor. A menu is offered only for houses with more than one room,
        /// and a second click on the same door closes it.
        /// </summary>
        protected void TryToOpenCanavasNavigationMenu(IDoorView doorView, Transform dropDownPanel)
        {
            if (doorView.Location.outdoor)
            {
                TryToOpenDoor(doorView, dropDownPanel);
                return;
            }

            if (doorView.CurrentState == PinState.Locked || doorView.CurrentState == PinState.ReadyToBeUnlocked)
            {
                TryToOpenDoor(doorView, dropDownPanel);
                return;
            }

            var house = doorView.Location.house;
            if (house != null && house.rooms != null && house.rooms.Length > 1)
            {
                var removed = RemoveTheMenu();

                if (!removed)
                {
                    var rooms = GetVisibleRooms(house.rooms);
                    BuildDropDownMenu<NavigationCanvasView>(rooms, dropDownPanel, false, rooms.Length == 1);
                    // Centres the camera on the clicked door only when a new menu is actually
                    // built.
                    cameraManager.TweenCameraTo(doorView.transform.position);
                    viewModel.DispatchOnUpdateTutorial();
                }
            }
            else
            {
                TryToOpenDoor(doorView, dropDownPanel);
            }
        }

        /// <summary>
        /// Keeps entries in their original order, since BuildDropDownMenu pairs entry i with panel
        /// child i. Null map slots and rooms not flagged as hidden always stay. Hidden rooms stay
        /// only when their location state is Show.
        /// </summary>
        protected LocationConfig[] GetVisibleRooms(LocationConfig[] rooms)
        {
            List<LocationConfig> locations = new List<LocationConfig>();

            foreach (var item in rooms)
            {
                if (item == null)
                {
                    locations.Add(item);
                    continue;
                }

                if (!item.hide)
                {
                    locations.Add(item);
                    continue;
                }

                var location = locationModel.GetLocationState(item);
                if (location.visibilityState == LocationVisibilityState.Show)
                {
                    locations.Add(item);
                }
            }

            return locations.ToArray();
        }

        /// <summary>
        /// Fills child i of the drop-down with a view of type T for rooms[i], so the panel needs at
        /// least as many children as there are rooms. Empty input or a missing panel leaves the
        /// current menu state untouched. If the list contains the map slot, its view also receives
        /// map-level quest, romance and career icons after the loop.
        /// </summary>
        protected void BuildDropDownMenu<T>(LocationConfig[] rooms, Transform dropDown, bool hud, bool click)
            where T : NavigationView
        {
            if (rooms == null || rooms.Length == 0)
            {
                return;
            }

            if (dropDown == null)
            {
                return;
            }

            currentOpenDropDownPanel = dropDown;
            doorButtonClicked = true;
            List<QuestModel> questsAtLocation = new List<QuestModel>();
            NavigationView navView = null;
            bool romanceAtMap = false;
            // Re-resolves the career model on every build, replacing the injected instance.
            careerModel = this.Resolve<ICareerModel>();
            bool careerAtMap = false;

            for (int i = 0; i < rooms.Length; i++)
            {
                var room = rooms[i];
                var child = dropDown.transform.GetChild(i);

                if (child != null)
                {
                    var circle = widgetManager.Show<T>(child);
                    var pinState = GetPinState(room);

                    bool markAsNew = false;
                    bool markAsPreNew = false;
                    bool hasActiveQuest = false;
                    bool hasActiveWaitQuest = false;
                    bool hasActiveRomance = false;
                    bool hasActiveCareer = false;

                    // A null room is the map slot; it gets no quest or new-state markers.
                    if (room != null)
                    {
                        //mark as new if unlocked for the first time!
                        if (!checkpointModel.HasCheckpoint(room.id))
                        {
                            markAsNew = true;
                        }

                        //mark as pre new if in the process of unlocking!
                        var unlockedCheckpointName = room.id + "_Unlocked";
                        if (checkpointModel.HasCheckpoint(unlockedCheckpointName))
                        {
                            markAsPreNew = true;
                        }
                        else if (pinState == PinState.ReadyToBeUnlocked)
                        {
                            commandExecutor.Execute(new UpdateCheckpointCommand(unlockedCheckpointName, 1));
                        }

                        var _config = locationConfig.GetLocationConfig(locationModel.CurrentLocationId);
                        var act = navigationUtility.HasActiveQuestAtLocation(questUtils, room, timeProvider, false, false);
                        var inFrontOfHouse = QuestModelExtensions.IsQuestInfronOfHouse(act, room, _config.house);
                        // An outdoor room counts as having a quest only when the quest is in front
                        // of the current location's house; indoor rooms count for any active quest
                        // there.
                        hasActiveQuest = act != null && (!room.outdoor || (room.outdoor && inFrontOfHouse));

                        // Wait quests are checked only when no active quest was found, so the
                        // view's quest is whichever of the two matched, or null.
                        if (act == null)
                        {
                            act = navigationUtility.GetActiveWaitQuestAtLocation(questUtils, room, timeProvider, false, false);
                            inFrontOfHouse = QuestModelExtensions.IsQuestInfronOfHouse(act, room, _config.house);
                            hasActiveWaitQuest = act != null && (!room.outdoor || (room.outdoor && inFrontOfHouse));
                        }

                        circle.MyQyest = act;

                        if (hud && room.outdoor)
                        {
                            circle.SetAsExitLocation();
                        }

                        // Only rooms with an active, non-wait quest are collected for the map
                        // button's notification state.
                        if (hasActiveQuest)
                        {
                            questsAtLocation.Add(act);
                        }
                    }

                    //mark with romance icon or career icon

                    bool isMap = room == null;
                    hasActiveRomance = navigationUtility.HasActiveRomanceAtLocationWithRooms(romanceModel, room, false, false);
                    // Remembers that an outdoor room already shows the romance icon, so the map
                    // slot does not repeat it below.
                    if (hasActiveRomance && !romanceAtMap && room.outdoor)
                    {
                        romanceAtMap = true;
                    }

                    hasActiveCareer = navigationUtility.HasActiveCareerJobAtLocationWithRooms(careerModel, room, false, false);
                    if (hasActiveCareer && room != null && room.outdoor)
                    {
                        careerAtMap = true;
                    }

                    circle.SetData(room, pinState, dropDown, markAsNew, markAsPreNew, hasActiveQuest, hasActiveWaitQuest, hasActiveRomance, hasActiveCareer);

                    if (isMap)
                    {
                        navView = circle;
                    }

                    // In auto-click mode only the first entry is processed. TryToOpenDoor already
                    // clears the menu, and the extra RemoveTheMenu ensures the panel just set up
                    // is released.
                    if (click)
                    {
                        TryToOpenDoor(circle, circle.GetDropDownPanel());
                        RemoveTheMenu();
                        break;
                    }
                }
            }
            if (navView != null)
            {
                //map icon
                MZTuple<QuestModel, MapButtonViewModel.MapButtonNotificationIcon> tup =
                    mapButonViewModel.GetMapButtonNotificationState(
                        questUtils,
                        questsAtLocation,
                        locationsModel: locationModel,
                        locationConfig: locationConfig,
                        timeProvider: timeProvider
                    );
                // The second argument is true only when the notification icon is the timer-locked
                // one.
                navView.SetMapQuest(tup.v1, tup.v2 == MapButtonViewModel.MapButtonNotificationIcon.LockedByTimer);

                //romance icon
                var config = this.config.Locations.GetLocationConfig(locationModel.CurrentLocationId);

                bool romanceAtLocation = false;
                // The map slot shows romance or career icons only when no outdoor room in the menu
                // already carries them.
                if (!romanceAtMap)
                {
                    romanceAtLocation = navigationUtility.HasActiveRomanceOnMap(romanceModel, config);
                }
                navView.SetRomanceIcon(romanceAtLocation);

                //career icon
                bool hasCareAtLocation = false;
                if (!careerAtMap)
                {
                    hasCareAtLocation = navigationUtility.HasActiveCareerJobOnMap(careerModel, config);
                }
                navView.SetCareerIcon(hasCareAtLocation);
            }
        }

        /// <summary>
        /// Clears every filled slot under the open panel and reports whether any slot had content,
        /// which callers use to tell a close from an open. Door icons and the tutorial are
        /// refreshed only when something was actually removed.
        /// </summary>
        protected bool RemoveTheMenu()
        {
            viewModel.wasNavigationOpen = false;
            if (currentOpenDropDownPanel != null)
            {
                foreach (Transform dropDown in currentOpenDropDownPanel)
                {
                    if (dropDown.childCount > 0)
                    {
                        viewModel.wasNavigationOpen = true;
                        dropDown.RemoveChildren();
                    }
                }
            }

            currentOpenDropDownPanel = null;
            if (viewModel.wasNavigationOpen)
            {
                foreach (var door in viewModel.Doors)
                {
                    if (door != null)
                    {
                        door.UpdateIcons();
                    }
                }

                viewModel.DispatchOnUpdateTutorial();
            }

            return viewModel.wasNavigationOpen;
        }

        /// <summary>
        /// The null map slot is always Unlocked. An Unlocked location that was never opened becomes
        /// ReadyToBeUnlocked, ToBuy maps to ToBuy, and Locked or Disabled map to Locked. Any other
        /// state is ReadyToBeUnlocked until opened and Unlocked afterwards.
        /// </summary>
        protected PinState GetPinState(LocationConfig location)
        {
            var newState = PinState.Unlocked;

            if (location == null) { return newState; } //all unlocked at canvas only for map

            var state = locationModel.GetLocationState(location).state;
            var opened = locationModel.LocationOpened(location.id);

            if (state == LocationState.Unlocked && !opened)
            {
                newState = PinState.ReadyToBeUnlocked;
            }
            else if (state == LocationState.ToBuy)
            {
                newState = PinState.ToBuy;
            }
            else if (state == LocationState.Locked || state == LocationState.Disabled)
            {
                newState = PinState.Locked;
            }
            else if (!opened)
            {
                newState = PinState.ReadyToBeUnlocked;
            }
            else
            {
                newState = PinState.Unlocked;
            }

            return newState;
        }
        /// <summary>
        /// Closes any menu first, even when clicks are blocked, then branches on the door's current
        /// pin state.
        /// </summary>
        protected void TryToOpenDoor(IDoorView doorView, Transform dropDown, bool fromDropDown = false)
        {
            RemoveTheMenu();

            if (blockClick)
                return;

            if (doorView.CurrentState == PinState.ToBuy)
            {
                var popup = popUpManager.Show<PurchaseLocationPopup>(screenOverlay: true);
                // Passes the door's own click action to the purchase popup.
                popup.SetData(doorView.Location, doorView.BaseOnClick);
            }
            else if (doorView.CurrentState == PinState.Locked)
            {
                string str = localizationManager.Get(doorView.Location.locationName);
                var unlockReq = locationSystemUtils.GetRequirementInfo(doorView.Location);

                //fail requirements
                var msg = locationSystemUtils.GetLocationMessage(unlockReq);

                // The full requirements are hidden when the required character is not unlocked
                // yet, or is a romance character before the UnlockRomanceCharacters checkpoint
                // exists; a generic not-met-character message is shown instead.
                var displayNormalInfo = true;

                if (unlockReq.character != null)
                {
                    var aChar = userDataModel.GetCharacterState(unlockReq.character.id);
                    if (aChar.state != CharacterState.Unlocked)
                    {
                        displayNormalInfo = false;
                    }
                    else if (unlockReq.character.IsRomanceCharacter)
                    {
                        if (!checkpointModel.HasCheckpoint("UnlockRomanceCharacters"))
                        {
                            displayNormalInfo = false;
                        }
                    }
                }

                var popup = popUpManager.Show<LocationUnlockRequirementsPopup>(screenOverlay: true);
                if (!displayNormalInfo)
                {
                    //show that character has not shown up yet popup!
                    popup.SetData(doorView.Location.previewSprite, str, null, null, null, "not.met.character.popup.message");
                }
                else
                {
                    popup.SetData(doorView.Location.previewSprite, str, unlockReq.character, unlockReq.requiredLevelText, unlockReq.requirementIcon, msg);
                }
            }
            else if (doorView.CurrentState == PinState.ReadyToBeUnlocked)
            {
                // Opens the location and updates the view's state at once so the next click enters
                // it. Canvas doors only unlock on this click, while HUD buttons also enter.
                commandExecutor.Execute(new LocationOpenCommand(doorView.Location));
                doorView.CurrentState = PinState.Unlocked;

                if (fromDropDown)
                {
                    doorView.BaseOnClick();
                }
            }
            else
            {
                doorView.BaseOnClick();
            }
        }
    }
}
