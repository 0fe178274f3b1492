/*
 * Central shared state for the game's views: open-window flags, scene-load status, tutorial
 * targeting, registered doors, several change events and scene views that are located on demand.
 * Its Can... properties combine this state with services resolved from the IoC container on each
 * read (PopUpManager, IScenesManager, IResourceUtils and ConversationManager) to decide whether a
 * phone, slide-in, appointment slide-in or conversation may appear. It owns a GameSystemModel, a
 * QuestViewModel and a TutorialViewModel and reads their state in those checks. Uninit replaces
 * the door list and drops every event subscriber, but it leaves the flags and cached views
 * untouched.
 */
using System;
using FenbeVex.DialogEngine;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.LocationSystem;
using FenbeVex.QuestEngine;
using FenbeVex.QuestEngine.UI;
using FenbeVex.UI;
using UnityEngine;
using FenbeVex.Enums;
using FenbeVex.SceneSystem;
using Hollywood.Views.DialogSystemViews;
using Hollywood.Views.NavigationSystem;
using FenbeVex.Utilities;
using System.Collections.Generic;
using FenbeVex.UserResourceEngine.Utils;

namespace FenbeVex.Game.ApplicationModels
{
    public class GlobalViewModel : Injectable, IModel
    {
        bool isIntroPlaying = false;
        bool activateQuestWindowActive = false;

        public TutorialViewModel tutorialViewModel = new TutorialViewModel();

        QuestsObjectsView questsObjectsView;
        /// <summary>
        /// This public field also backs the TaskPinsView property, so a write through either one is
        /// seen by both.
        /// </summary>
        public TaskPinsView taskPinsView;
        public GameSystemModel gameSystemModel = new GameSystemModel();
        public QuestViewModel quests = new QuestViewModel();

        /// <summary>
        /// These public fields back NewLocationLoaded and CurrentSceneConfig below; those
        /// properties add no logic, so field and property are interchangeable.
        /// </summary>
        public bool newLocationLoaded;
        public LocationConfig currentSceneConfig;
        public bool IsSceneLoaded;

        public bool IsSceneLoadedAndProcessed;

        bool skipModeEnabled = false;

        public bool wasNavigationOpen = false;
        public bool botMode = false;
        public bool fastBot = false;
        public bool botFailFirst = false;
        public bool skipMode = false;

        public bool GameInitialized;

        public GlobalViewModel()
        {
            Doors = new List<IDoorView>();
        }

        public event Action OnUpdateTutorial;
        public void DispatchOnUpdateTutorial()
        {
            OnUpdateTutorial.Dispatch();
        }

        bool globalMapShown;
        public bool GlobalMapShown
        {
            get { return globalMapShown; }
            set
            {
                // The event fires only on a real change, so setting the same value twice
                // dispatches OnGlobalMapShown once.
                if (globalMapShown == value)
                    return;

                globalMapShown = value;
                OnGlobalMapShown.Dispatch();
            }
        }
        public event Action OnGlobalMapShown;

        public bool RomanticAppointmenSpeedupViewIsOpen = false;
        public bool RomanceActivitiesViewIsOpen = false;
        public bool RomanceInterestViewIsOpen = false;
        public bool RomanceLeaderboardViewIsOpen = false;
        public bool CareerJobsViewIsOpen = false;
        public bool RelationshipViewIsOpen = false;
        public bool StoreIsOpen = false;

        /// <summary>
        /// RegisterDoor does not check for duplicates, so the same view can appear twice.
        /// UnregisterDoor removes only the first match and ignores views that are not in the list.
        /// </summary>
        public List<IDoorView> Doors { get; private set; }

        public void RegisterDoor(IDoorView doorView)
        {
            Doors.Add(doorView);
        }

        public void UnregisterDoor(IDoorView doorView)
        {
            Doors.Remove(doorView);
        }

        public event Action<RectTransform> tutorialTargetEvent;
        public RectTransform tutorialTargetObject;

        public QuestsObjectsView QuestsObjectsView
        {
            get
            {
                // The scene is searched only while the cache is null. A failed search leaves it
                // null, so the search repeats on every read until such a view exists.
                if (questsObjectsView == null)
                    questsObjectsView = UnityEngine.Object.FindObjectOfType(typeof(QuestsObjectsView)) as QuestsObjectsView;

                return questsObjectsView;
            }
            set
            {
                questsObjectsView = value;
            }
        }

        public TaskPinsView TaskPinsView
        {
            get
            {
                // Because the property and the public field share this cache, assigning the field
                // directly skips the scene search.
                if (taskPinsView == null)
                    taskPinsView = UnityEngine.MonoBehaviour.FindObjectOfType(typeof(TaskPinsView)) as TaskPinsView;

                return taskPinsView;
            }
            set
            {
                taskPinsView = value;
            }
        }

        public bool NewLocationLoaded
        {
            get
            {
                return newLocationLoaded;
            }
            set
            {
                newLocationLoaded = value;
            }
        }

        public LocationConfig CurrentSceneConfig
        {
            get
            {
                return currentSceneConfig;
            }
            set
            {
                currentSceneConfig = value;
            }
        }

        bool altFingerPointer;
        public RectTransform TutorialTargetObject
        {
            get
            {
                return tutorialTargetObject;
            }
            set
            {
                // Null and repeated values are ignored, so this setter cannot clear the target,
                // and tutorialTargetEvent fires only for a new non-null RectTransform. Writing the
                // public field directly changes the target without any event.
                if (value != null && value != tutorialTargetObject)
                {
                    tutorialTargetObject = value;
                    tutorialTargetEvent.Dispatch(tutorialTargetObject);
                }
            }
        }

        public bool AltFingerPointer
        {
            get
            {
                return altFingerPointer;
            }

            set
            {
                altFingerPointer = value;
            }
        }

        public IConversationView ActiveConversationView { get; set; }

        public bool IsIntroPlaying
        {
            get
            {
                return isIntroPlaying;
            }
            set
            {
                isIntroPlaying = value;
            }
        }

        public bool ActivateQuestWindowActive
        {
            get
            {
                return activateQuestWindowActive;
            }
            set
            {
                activateQuestWindowActive = value;
            }
        }

        public event System.Action OnSlideInIsShowingChanged;

        bool cameraIsMoving;
        public bool CameraIsMoving
        {
            get
            {
                return cameraIsMoving;
            }
            set
            {
                cameraIsMoving = value;
            }
        }

        bool slideInIsShowing;
        public bool SlideInIsShowing
        {
            get
            {
                return slideInIsShowing;
            }
            set
            {
                slideInIsShowing = value;
                // Unlike GlobalMapShown, this dispatches on every set, including when the value is
                // unchanged.
                OnSlideInIsShowingChanged.Dispatch();
            }
        }

        public event System.Action OnAllDropsRemoved;
        public void DispatchOnAllDropsRemoved()
        {
            OnAllDropsRemoved.Dispatch();
        }

        public bool PokerScene
        {
            get
            {
                // This is true only when a scene config is set and its SceneName string exactly
                // equals the enum member's name.
                return CurrentSceneConfig != null && CurrentSceneConfig.SceneName == SceneName.PokerScene.ToString();
            }
        }

        public event Action<SceneSwitchParams, Action> OnLocationSceneLoadedAndProcessed;

        public void DispatchOnSceneLoadedAndProcessed(SceneSwitchParams para, Action cb)
        {
            // Forwards both the switch parameters and the callback to every subscriber; this
            // method never invokes cb itself.
            OnLocationSceneLoadedAndProcessed.Dispatch(para, cb);
        }

        public void Uninit()
        {
            // A new list is created instead of clearing the old one, so any holder of the previous
            // Doors reference keeps the old entries.
            Doors = new List<IDoorView>();

            OnUpdateTutorial = null;
            OnGlobalMapShown = null;
            tutorialTargetEvent = null;
            OnSlideInIsShowingChanged = null;
            OnAllDropsRemoved = null;
            OnLocationSceneLoadedAndProcessed = null;
        }

        public bool SkipModeEnabled
        {
            get
            {
                return skipModeEnabled;
            }
            set
            {
                skipModeEnabled = value;
            }
        }

        public void WaitForOtherModalDialog()
        {
            var popUpManager = this.Resolve<PopUpManager>();
            popUpManager.WaitForOtherModalDialog();
        }

        // Logic if the game is in a state to show an appointment slide in
        public bool CanShowAppointmentSlideIn
        {
            get
            {
                var popUpManager = this.Resolve<PopUpManager>();
                return (!quests.PhoneIsRinging && !popUpManager.PopupActive);
            }
        }

        // Logic if the game is in a state to ring and show the phone overview
        public bool CanShowPhone
        {
            get
            {
                var popUpManager = this.Resolve<PopUpManager>();
                // PopupActive is tested first, so the CanShowPhone1 check, which resolves three
                // more services, runs only when no popup is active.
                return (!popUpManager.PopupActive && CanShowPhone1);
            }
        }

        // Logic if the game is in a state to ring and show the phone overview
        // Note that this version doesn't include the phone popup active result - CanShowPhone does
        public bool CanShowPhone1
        {
            get
            {
                var sceneSystem = this.Resolve<IScenesManager>();
                var invService = this.Resolve<IResourceUtils>();
                var conversationManager = this.Resolve<ConversationManager>();

                // Any single blocker makes this false, such as a pending drop item, a loading
                // scene or an active quest. A null PhoneView also blocks it, so the phone cannot
                // show before ConversationManager has a view.
                return sceneSystem.CurrentSceneMode != SceneMode.Decoration && conversationManager.PhoneView != null &&
                    !sceneSystem.SceneLoading && !quests.ConversationShown && !PokerScene && !gameSystemModel.EpisodeTransitionActive && quests.ActiveQuest == null &&
                    !invService.HadPendingDropItems && !SlideInIsShowing && !quests.QuestInteractionInProgress;
            }
        }

        // Logic if the game is in a state to show a slide-in or not
        public bool CanShowSlideIn
        {
            get
            {
                var popUpManager = this.Resolve<PopUpManager>();
                return (!quests.PhoneIsRinging && !popUpManager.PopupActive && !quests.ConversationShown);
            }
        }

        public bool CanSwipeCamera
        {
            get
            {
                // This is true unless a helper text state exists and refuses swiping; with no
                // HelperTextState, the camera can always swipe.
                return !(tutorialViewModel.HelperTextState != null && !tutorialViewModel.HelperTextState.CanSwipeCamera());
            }
        }

        public bool CanShowConversation
        {
            get
            {
                var popUpManager = this.Resolve<PopUpManager>();
                // Conversations wait for popups and slide-ins, and CanShowSlideIn in turn waits
                // for shown conversations, so these two checks do not let one start over the
                // other.
                return (!popUpManager.PopupActive && !SlideInIsShowing);
            }
        }

        public bool IsCharacterSelectorShown
        {
            get
            {
                // Find all quest sidebar
                return UnityEngine.Object.FindObjectOfType<Hollywood.Views.QuestsViews.Sidebar.Quests.QuestSidebarGrindQuestItem>() != null;
            }
        }

        public bool IsQuestSidebarDetailsItemShown
        {
            get
            {
                // Find all quest sidebar
                return UnityEngine.Object.FindObjectOfType<Hollywood.Views.QuestsViews.Sidebar.Quests.QuestSidebarDetailsItem>() != null;
            }
        }

        public bool IsNavigationHUDViewShown
        {
            get
            {
                // Find all nav hud views
                return UnityEngine.Object.FindObjectOfType<NavigationHUDView>() != null;
            }
        }

    }
}
