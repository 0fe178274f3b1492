/*
 * Drives a clickable door pin that leads to a LocationConfig. UpdateWidgets finds the Button,
 * hooks OnClick, subscribes to the location model's state event and sets the first PinState. Every
 * CurrentState assignment runs UpdateByState, which keeps the button's interactability in step
 * with the pin state. A click on a locked pin only toggles between Locked and LockedSelected;
 * otherwise ChangeLocation records tracking, builds SceneSwitchParams and starts the scene
 * coroutine. UpdateIcons refreshes the quest, romance and career markers through
 * NavigationUtility, and OnDestroy drops the event subscription.
 */
using System;
using FenbeVex.UserResourceEngine.Models;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FenbeVex.SceneSystem;
using FenbeVex.Utilities;
using UnityEngine.Events;
using FenbeVex.Localization;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.Game.QuestSystem.Utilities;
using FenbeVex.Game;
using FenbeVex.IoC;
using FenbeVex.RomanceSystem;
using FenbeVex.Game.CareerSystem;

namespace FenbeVex.LocationSystem
{
	/// <summary>
	/// Replaces the referenced location with tempLocation only when both are non-null; if either is
	/// null the reference is left as it was.
	/// </summary>
	public class TempDataAbstractChangeLocationButtonViewUtility : IAbstractChangeLocationButtonViewUtility
	{

		public void Init(ref LocationConfig location, LocationConfig tempLocation)
		{
			if (location != null && tempLocation != null)
			{
				location = tempLocation;
			}
		}
	}

	/// <summary>
	/// Leaves the location reference untouched in every case, so the serialized location is kept.
	/// </summary>
	public class AbstractChangeLocationButtonViewUtility : IAbstractChangeLocationButtonViewUtility
	{

		public void Init(ref LocationConfig location, LocationConfig tempLocation)
		{
		}
	}

    /// <summary>
    /// Subclasses adjust behaviour through the virtual members, among them CheckStreet,
    /// CheckInFrontOfHouse, UpdateImage, ShowActive, ChangeLocation and UpdateByState.
    /// </summary>
    public abstract class AbstractChangeLocationButtonView : NormalSceneObjects, IDoorView
    {
        public LocationConfig Location
        {
            get { return location; }
            set { location = value; }
        }

		[SerializeField] protected Transform dropDownPanel;
        [SerializeField] protected Sprite specialIcon;
        [SerializeField] protected GameObject notification;
        [SerializeField] protected GameObject repeatableIcon;
        [SerializeField] protected GameObject cashIcon;
        [SerializeField] protected GameObject romanceIcon;
        [SerializeField] protected GameObject careerIcon;
        [SerializeField] protected LocationConfig location;
        [SerializeField] protected LocationConfig tempLocation;
        [SerializeField] protected GameObject questIcon;
        [SerializeField] protected Sprite waitTimeQuestIconSprite;
        [Inject] protected QuestEngine.Managers.IQuestsStateManager questsManager;
        [Inject] protected QuestEngine.Models.IQuestsModel questsModel;
        [Inject] protected IQuestUtilities questUtils;
        [Inject] protected ITrackingUtilities trackUtil;
        [Inject] protected IGameController gameController;
        [Inject] protected LocationModel locationModel;
        [Inject] private LocationConfigCollection locationConfig;
        [Inject] protected LocationSystemUtils locationSystemUtils;
        [Inject] protected NavigationUtility navUtility;
        [Inject] private ITimeProvider timeProvider;
        [Inject] private Hollywood.Configs.Config config;
        [Inject] private IRomanceModel romanceModel;
        [Inject] private ICareerModel careerModel;

        /// <summary>
        /// Defaults to false; it is passed, with CheckInFrontOfHouse, into each NavigationUtility
        /// lookup made by the icon updates, so a subclass can change what those lookups are asked
        /// for.
        /// </summary>
        public virtual bool CheckStreet
        {
            get
            {
                return false;
            }
        }

        protected virtual bool CheckInFrontOfHouse
        {
            get
            {
                return false;
            }
        }

        public bool ignore;

        protected Sprite questIconSprite;

        QuestModel myQyest;

        public QuestModel MyQyest
        {
            get { return myQyest; }
            set { myQyest = value; }
        }

        public override bool IsVisible
        {
            get
            {
                // Only an x scale of exactly zero counts as hidden; the y scale and the active
                // state are not looked at.
                return !(transform.localScale.x == 0);
            }
        }

        public virtual bool HasQuest
        {
            get
            {
                // True only while a quest icon is assigned and active in the hierarchy, which
                // UpdateQuestIcon controls through ShowActive.
                return questIcon != null && questIcon.activeInHierarchy;
            }
        }

        public bool moveCameraAtLocation;
        /// <summary>
        /// Applied to the scene switch only when moveCameraAtLocation is set; otherwise
        /// SceneSwitchParams.cameraX stays null.
        /// </summary>
        public float cameraX;

        public override void UpdateWidgets()
        {
            base.UpdateWidgets();

            if (button == null)
            {
                button = gameObject.As<Button>();
            }

            // Keeps the quest icon's original sprite so that UpdateQuestIcon can restore it after
            // showing the wait-timer sprite; with no quest icon this stays null.
            questIconSprite = questIcon == null ? null : questIcon.GetComponentInChildren<Image>().sprite;

            UpdateImage();
            // The listener is added on every UpdateWidgets call; OnClick clears all listeners once
            // a location change starts.
            button.onClick.AddListener(OnClick);
            if (location != null)
            {
                locationModel.OnLocationStateChanged += OnLocationStateChanged;

                var stateWithMsg = locationModel.GetLocationState(location);
                var locationOpened = locationModel.LocationOpened(location.id);
                // First-time setup differs from later events: an unopened ToBuy location without a
                // special icon starts as ReadyToBeUnlocked, while the same state arriving through
                // OnLocationStateChanged gives PinState.ToBuy.
                if (stateWithMsg.state == LocationState.ToBuy && !locationOpened && specialIcon == null)
                {
                    CurrentState = PinState.ReadyToBeUnlocked;
                }
                else
                {
                    // Passing this pin's own id makes the handler's id filter pass, so the usual
                    // state mapping runs.
                    OnLocationStateChanged(location.id, stateWithMsg);
                }
            }
            else
            {
                // Without a location the pin is locked, and UpdateByState then makes the button
                // non-interactable.
                CurrentState = PinState.Locked;
            }
        }

        public void SetNotificationActive(bool value)
        {
            if (notification != null)
            {
                notification.SetActive(value);
            }
        }

        /// <summary>
        /// The base version hides the object's own Image when one is found; subclasses can override
        /// it to show artwork instead.
        /// </summary>
        protected virtual void UpdateImage()
        {
            Image image = gameObject.As<Image>();

            if (image != null)
            {
                image.enabled = false;
            }
        }

		public Transform GetDropDownPanel()
		{
			return dropDownPanel;
		}

        public void UpdateIcons()
        {
            UpdateQuestIcon();
            UpdateRomanceIcon();
            UpdateCareerIcon();
		
        }

        protected void UpdateQuestIcon()
        {
            // Stores the quest found for this location, or null if there is none, so MyQyest
            // reflects the last refresh; the icon is shown only when a quest exists.
            myQyest = navUtility.HasActiveQuestAtLocationWithRooms(questUtils, Location, timeProvider, CheckStreet, CheckInFrontOfHouse);
            var hasQuests = MyQyest != null;
            ShowActive(questIcon, hasQuests);
            if (hasQuests)
            {
                // Uses the normal quest sprite once the quest's wait timer has run out, and the
                // wait sprite while the timer is still running.
                if (MyQyest.IsWaitTimerOver(timeProvider))
                {
                    questIcon.GetComponentInChildren<Image>().sprite = questIconSprite;
                }
                else
                {
                    questIcon.GetComponentInChildren<Image>().sprite = waitTimeQuestIconSprite;
                }
            }
        }

        protected void UpdateRomanceIcon()
        {
            var hasActiveRomances = navUtility.HasActiveRomanceAtLocationWithRooms(romanceModel, Location, CheckStreet, CheckInFrontOfHouse);
            ShowActive(romanceIcon, hasActiveRomances);
        }

        protected void UpdateCareerIcon()
        {
            // Resolves the career model again on each call and overwrites the injected field
            // before the lookup.
            careerModel = FenbeVex.IoC.InjectableExtensions.Resolve<ICareerModel>(this);
            var hasActiveCareers = navUtility.HasActiveCareerJobAtLocationWithRooms(careerModel, Location, CheckStreet, CheckInFrontOfHouse);
            ShowActive(careerIcon, hasActiveCareers);
        }

        public bool IsInSameStreet
        {
            get
            {
                // True only when this door's location has a street and the player's current
                // location is that street; a house door on the current street gives true, and a
                // door elsewhere gives false.
                var currentLocationConfig = locationConfig.GetLocationConfig(locationModel.CurrentLocationId);

                if (locationModel == null || currentLocationConfig == null || location == null)
                {
                    return false;
                }

                if (location.street && currentLocationConfig == location.street)
                {
                    return true;
                }

                return false;
            }
        }

        public bool IsAtLocation
        {
            get
            {
                // The quest current location id must resolve to a config before any match is
                // tried.
                if(locationModel == null || locationConfig.GetLocationConfig(locationModel.QuestCurrentLocationId) == null || location == null)
                {
                    return false;
                }

                if(locationModel.CurrentLocationId.Equals(location.id))
                {
                    return true;
                }

                // Standing on this location's street counts as being at it only when the indoor
                // door nearest the camera's x position leads here; with two houses on one street,
                // only the house whose door is closest to the camera matches.
                if(location.street && locationModel.CurrentLocationId.Equals(location.street.id))
                {
                    IDoorView doorForHome = locationSystemUtils.GetClosestDoor();                  

                    if (doorForHome != null && location.id == doorForHome.Location.id)
                    {
                        return true;
                    }

                    return false;
                }

                return false;
            }
        }

        protected virtual void ShowActive(GameObject go, bool value)
        {
            if (go != null)
            {
                go.SetActive(value);
            }
        }

        /// <summary>
        /// Handles events for this location and for its street; a street event applies the street's
        /// state to this pin.
        /// </summary>
        private void OnLocationStateChanged(string id, LocationStateWithMsg stateWithMsg)
        {
            var isMyLocation = id == location.id;

            if (!isMyLocation)
            {
                bool streetHasThisLocation = location.street != null && location.street.id == id;
                if (!streetHasThisLocation)
                {
                    return;
                }
            }

            var locationOpened = locationModel.LocationOpened(location.id);

            // Mapping order matters: ToBuy is checked first, then Locked or Disabled; any other
            // state gives ReadyToBeUnlocked for an unopened location without a special icon, and
            // Unlocked otherwise.
            if (stateWithMsg.state == LocationState.ToBuy)
            {
                CurrentState = PinState.ToBuy;
            }
            else if (stateWithMsg.state == LocationState.Locked || stateWithMsg.state == LocationState.Disabled)
            {
                CurrentState = PinState.Locked;
            }
            else if (!locationOpened && specialIcon == null)
            {
                CurrentState = PinState.ReadyToBeUnlocked;
            }
            else
            {
                CurrentState = PinState.Unlocked;
            }
        }


        /// <summary>
        /// Both Locked and LockedSelected read as locked; setting true or false maps only to Locked
        /// or Unlocked, so any selection is lost.
        /// </summary>
        public bool Locked
        {
            get { return CurrentState == PinState.Locked || CurrentState == PinState.LockedSelected; }
            set { CurrentState = value ? PinState.Locked : PinState.Unlocked; }
        }

        protected PinState currentState;
        public PinState CurrentState
        {
            get { return currentState; }
            // Each assignment, even of the same value, reruns UpdateByState.
            set
            {
                currentState = value;
                UpdateByState();
            }
        }

        protected bool IsCashQuest
        {
            get
            {
                return false;
            }
        }

        protected bool IsRelationshipQuest
        {
            get
            {
                return false;
            }
        }

        protected bool IsRepeatableQuest
        {
            get
            {
                return false;
            }
        }

        protected QuestModel[] repeatableQuestsAtLocation;

		/// <summary>
		/// The first computed result is cached in repeatableQuestsAtLocation and returned from then
		/// on; a null questsModel gives null, and nothing is cached in that case.
		/// </summary>
		protected virtual QuestModel[] RepeatableQuestsAtLocation
		{
			get
			{
				if(repeatableQuestsAtLocation != null)
				{
					return repeatableQuestsAtLocation;
				}

				var repeatableQuestsAtLocationList = new List<QuestModel>();

				if(questsModel == null)
				{
					return null;
				}

				// Only repeatable quests in the Accepted state are considered; each is kept when
				// the scene object its config lists for Accepted points at this pin's location.
				var repeatableQuestsModelList = questsModel.repeatableQuestsModel.Quests.FindAll(x => x.State == QuestEngine
                    .Configs.QuestStateEnum.Accepted).ToList();
				foreach(var repeatableQuestModel in repeatableQuestsModelList)
				{
					var repeatableQuestsConfigSceneObject = 
                        repeatableQuestModel.config.GetQuestSceneObjects().Find(x => x.state == 
                            QuestEngine.Configs.QuestStateEnum.Accepted);
					if(repeatableQuestsConfigSceneObject.location == location)
					{
						repeatableQuestsAtLocationList.Add(repeatableQuestModel);

					}
				}
				repeatableQuestsAtLocation = repeatableQuestsAtLocationList.ToArray();

				return repeatableQuestsAtLocation;
			}
		}


        public override void OnClick()
        {
            base.OnClick();

            if (Locked)
            {
                // Repeated clicks on a locked pin flip between Locked and LockedSelected, so a
                // second click clears the selection.
                CurrentState = CurrentState == PinState.Locked ? PinState.LockedSelected : PinState.Locked;
            }
            else
            {
                ChangeLocation();
                // Removing every listener after starting the switch stops further clicks from
                // opening the scene again until UpdateWidgets adds the listener back.
                button.onClick.RemoveAllListeners();
            }
        }

        /// <summary>
        /// Runs only the base click handling and skips the lock check and the scene change.
        /// </summary>
        public virtual void BaseOnClick()
        {
            base.OnClick();
        }


        protected SceneSwitchParams sceneSwitchParams;

		protected virtual void ChangeLocation()
		{
			// Tracking is recorded before the switch starts, labelled with the target scene name.
			TrackDetailed("Door " + location.SceneName);
			sceneSwitchParams = new SceneSwitchParams(SceneSwitchType.PlayerInduced);
			sceneSwitchParams.sceneName = location.SceneName;
			if(moveCameraAtLocation)
			{
				sceneSwitchParams.cameraX = cameraX;
			}
			// For an outdoor target, door is set to the street room of the house the player is
			// leaving, when the current location has one; indoor targets leave door unset.
			if(location.outdoor)
			{
				var from = locationConfig.GetLocationConfig(locationModel.CurrentLocationId);
				if(from.house != null && from.house.streetRoom !=  null)
				{
					sceneSwitchParams.door = from.house.streetRoom;
				}
			}
			// The scene opens through a coroutine, so the switch completes after this method
			// returns.
			CoroutineExecutor.StartCoroutine(gameController.OpenScene(sceneSwitchParams));
		}

        /// <summary>
        /// The parameter shadows the location field and serves only as a label. With open quests A
        /// and B flagged for detailed tracking and the label Door Kitchen, the message is 'Clicked
        /// Door Kitchen for quests A,B '; when no quest is flagged, nothing is tracked.
        /// </summary>
        protected void TrackDetailed(string location)
        {
            IList<QuestModel> allQuests = questUtils.GetAllOpenQuests();

            IList<QuestModel> questsWithDetailedTracking = allQuests.FindAll(quest => quest.config.detailedTrackingDoorsAndMap);
            
            if(questsWithDetailedTracking.Count > 0)
            {
                string questId = String.Join(",", questsWithDetailedTracking.Select(i => i.config.name).ToArray());
                trackUtil.TrackDoorsAndMapDetailed(String.Format("Clicked {0} for quests {1} ", location, questId));
            }            
        }

        protected virtual void UpdateByState()
        {
            if (button != null)
            {
                // A locked or locked-selected pin is not interactable; this runs on every
                // CurrentState assignment.
                button.interactable = !Locked;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (locationModel != null)
            {
                // Unsubscribing stops the model's event from calling OnLocationStateChanged on a
                // destroyed view.
                locationModel.OnLocationStateChanged -= OnLocationStateChanged;
            }
        }

        #region IDoorView

        /// <summary>
        /// Explicit implementation that exposes the component's transform; GetClosestDoor measures
        /// doors by its x position.
        /// </summary>
        Transform IDoorView.transform
        {
            get
            {
                return transform;
            }
        }

        #endregion
    }
}
