/*
 * Runs the in-game header HUD. It shows the energy, experience, cash, diamond and player image
 * bars, plus buttons for the map, exiting a location, relationships, dress-up, settings, clue
 * progress and home decoration. Init wires button listeners and subscribes to events from the
 * injected services. Most of those handlers end in UpdateButtons, which starts DelayedButtonUpdate
 * unless skip mode is on. Loading a scene records the current location and the player image pin
 * count, and these decide whether the map, exit and home image controls are visible. Uninit and
 * OnDestroy each remove part of the subscriptions that Init adds.
 */
using Assets.Hollywood.Views;
using Assets.Hollywood.Views.PokerTable;
using Hollywood.Views.Clues;
using Hollywood.Views.DialogSystemViews;
using Hollywood.Views.MapViews;
using Hollywood.Views.PlayerImageViews;
using Hollywood.Views.SocialSystem;
using FenbeVex.CheckpointSystem;
using FenbeVex.Core.Store;
using FenbeVex.Core.UI;
using FenbeVex.Enums;
using FenbeVex.Game;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.Characters;
using FenbeVex.Game.Events;
using FenbeVex.Game.QuestSystem.Managers;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex.LocationSystem;
using FenbeVex.QuestEngine.Managers;
using FenbeVex.RelationshipSystem;
using FenbeVex.SceneSystem;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Events;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.HeaderViews
{
	/// <summary>
	/// Init reads the [Inject] fields straight away, so they must be filled before Init is called.
	/// The serialized references are also dereferenced without null checks, except the exit button
	/// in ActivateExitLocationButton and the map button in IsMapButtonVisible.
	/// </summary>
	public class HudView : UIView
	{
		[Header("Views")]
		[SerializeField] private EnergyBarView energyBarView;
		[SerializeField] private ExperienceBarView experienceBarView;
		[SerializeField] private CashBarView cashBarView;
		[SerializeField] private DiamondsBarView diamondsBarView;
		[SerializeField] private PlayerImageBarView playerImageBarView;
		[Header("Header Bars")]
		[SerializeField] private Transform leftPanel;
		[SerializeField] private Transform middlePanel;
		[SerializeField] private Transform rightPanel;
		[SerializeField] private Transform headerPanel;
		[SerializeField] private Transform energyBarPanel;
		[SerializeField] private Transform experienceBarPanel;
		[SerializeField] private Transform cashBarPanel;
		[SerializeField] private Transform diamondsBarPanel;
		[SerializeField] private Transform playerImagePointsPanel;
	    [SerializeField] private GameObject buttonPanel;
	    [SerializeField] private RectTransform timerBackground;

	    [Header("Romance and Relationship")]
		[SerializeField] private Button relationshipButton;
		[SerializeField] private RomanticAppointmentsPip relationShipRomancePip;

	    [Header("Home Image Buttons")]
		[SerializeField] private Transform homeImageButtonPanel;
		[SerializeField] private Button homeImageButton;
		[SerializeField] private ExtendedButton gearItemButton;
	    [SerializeField] private Image homeImageHighlightPin;
	    
		[Header("Game Progress Buttons")]
		[SerializeField] private Button gameProgressButton;
		[SerializeField] private NewClueCardInfo newClueInfo;
		[Header("Dressup")]
		[SerializeField] private Button dressUpButton;
		[SerializeField] private Image highlightPin;

		[Header("Settings")]
		[SerializeField] private Button settingsButton;

		[Header("Map and Location")]
		[SerializeField] private Button mapButton;
		[Header("Exit Location")]
		[SerializeField] private Button exitLocationButton;
		[SerializeField] private Transform dropDownPanel;
		
		[Header("Other")]
		[SerializeField] private LocationNameInfoPanel locationInfoPanel;
		[SerializeField] private MessageCenterIconView messageCenterIconView;
		[Inject] private ICheckpointModel checkpointModel;
		[Inject] private IResourceUtils resUtils;
		[Inject] private IGameResourceModel resModel;
		[Inject] private StoreUtils storeUtils;
		[Inject] private IScenesManager scenesManager;
		[Inject] private GlobalViewModel globalViewModel;
		[Inject] private IScenesManager sceneManager;
		[Inject] private IEventManager eventManager;
		[Inject] private ViewUtil viewUtil;
		[Inject] private RomanticAppointmentsViewModel viewModel;
		[Inject] private IDecorationStoreModel decorationStoreModel;
		[Inject] private VisualEffects.IVisualEffectsMediator visualEffectsMediator;
		[Inject] private LocationModel locationModel;
		[Inject] private PopUpManager popupManager;
		private ClueViewModel clueModel;
		private UIClickEvent uiClickEvent;
		/// <summary>
		/// Set to the scene-wide count of PlayerImagePins components on scene load, or to one
		/// component's ChildCount on a GameObjectEvent. Any value above zero makes the home image
		/// panel visible.
		/// </summary>
		private int numberOfPlayerImagePins;
		/// <summary>
		/// Found with FindObjectOfType on the first phone ringing change and then reused.
		/// </summary>
		private PhoneView phoneView;
		/// <summary>
		/// Stays null until the first scene-loaded callback. Until then UpdateMapButton and
		/// UpdateExitLocationButton change nothing.
		/// </summary>
		private LocationConfig currentLocation;

		/// <summary>
		/// True only when the map button exists, is active in the hierarchy and has a nonzero x
		/// scale. A zero x scale counts as hidden here, and the update methods also leave a
		/// zero-scaled button alone.
		/// </summary>
		public bool IsMapButtonVisible
		{
			get
			{
				if (mapButton != null && mapButton.gameObject.activeInHierarchy)
				{
					if (mapButton.transform.localScale.x != 0)
					{
						return true;
					}
				}
				return false;
			}
		}
		/// <summary>
		/// OnConversationShownHandler toggles the same panel, so a value set here can be overridden
		/// when a conversation starts or ends.
		/// </summary>
		public bool ButtonsPanelVisible
		{
			get { return buttonPanel.activeSelf; }
			set { buttonPanel.SetActive(value); }
		}

		public override void Init()
		{
			// The click event is built before any listener is added, because the exit and home
			// image handlers dispatch it.
			base.Init();
			
			uiClickEvent = new UIClickEvent();
			uiClickEvent.view = this;
			uiClickEvent.navigation = true;
			eventManager.AddListener<GameResourceEvent>(HandleGameResourceEvent);
			mapButton.onClick.AddListener(MapButtonClickHandler);

			popupManager.OnHideUIView += OnHideUIView;
			
			RegisterFlyInPoints();
			
			energyBarView.OnMaxEnergy += MaxEnergyHandler;

			newClueInfo.InjectMono();
			newClueInfo.Init();
			locationInfoPanel.InjectMono();
			locationInfoPanel.Init();

			// The pip uses "or" for all three conditions, so it shows as soon as any one of the
			// view model's conditions holds.
			relationShipRomancePip
				.AddCheckCondition(viewModel.GetPipRomanceActivitiesCondition, RomanticAppointmentsPip.ConditionType.or)
				.AddCheckCondition(viewModel.GetPipRomanceInterestCondition, RomanticAppointmentsPip.ConditionType.or)
				.AddCheckCondition(viewModel.GetIsRomanceIconPipEnabledCondition, RomanticAppointmentsPip.ConditionType.or);
			relationShipRomancePip.InjectMono();
			relationShipRomancePip.Init();

			// The clue model must exist before UpdateButtons below, because DelayedButtonUpdate
			// calls clueModel.HasNewClues.
			clueModel = new ClueViewModel();
			clueModel.Inject();
			clueModel.Init();
			newClueInfo.CheckToShow(clueModel.HasNewClues());

			gameProgressButton.onClick.AddListener(() => viewUtil.ShowPokerTable(clueModel));
			settingsButton.onClick.AddListener(viewUtil.ShowGameSettingsView);
			relationshipButton.onClick.AddListener(() => viewUtil.ShowRelationshipPopup(Hollywood.Views.Relationship.RomanceTabId.Auto));
			dressUpButton.onClick.AddListener(ShowDressUpPopup);
			sceneManager.OnSceneLoaded += HandlerOnSceneLoaded;
			checkpointModel.OnCheckpointChanged += HandlerCheckpointChanged;
			homeImageButton.onClick.AddListener(HomeImageButtonClicked);
			gearItemButton.onClick.AddListener(HomeImageButtonClicked);
			// This first check uses only special offers and episodes. CheckHighlightPin, run from
			// DelayedButtonUpdate, also counts unseen clothes offers.
			var active = storeUtils.NotYetSeenSpecialOffers.Count > 0 || storeUtils.NotYetSeenEpisodes.Count > 0;
			highlightPin.gameObject.SetActive(active);
			
			UpdateButtons();
			
			globalViewModel.quests.OnConversationShown += OnConversationShownHandler;
			globalViewModel.quests.OnQuestInteractionRequested += OnQuestInteractionRequestedHandler;
			globalViewModel.quests.OnQuestInteractionFinished += OnQuestInteractionFinishedHandler;
			globalViewModel.quests.OnPhoneIsRingingChangedChanged += OnPhoneIsRingingChanged;
			sceneManager.OnSceneModeChanged += (SceneMode sceneMode) => UpdateDecorationModeButton();
			globalViewModel.quests.OnQuestActive += () => UpdateDecorationModeButton();

			// The exit button starts hidden. The first scene load sets its real state through
			// UpdateExitLocationButton.
			ActivateExitLocationButton = false;
			InitExitLocationButton();
			eventManager.AddListener<GameObjectEvent>(GameObjectEventHandler);
			
			UpdateDecorationModeButton();

			messageCenterIconView.gameObject.SetActive(false);
		}

		/// <summary>
		/// Only the career jobs popup hiding triggers re-registration of the fly-in targets. Every
		/// other popup is ignored.
		/// </summary>
		void OnHideUIView(IPopUpView popup)
		{
			if (popup is CareerViews.CareerJobsView)
			{
				RegisterFlyInPoints();
			}
		}

		/// <summary>
		/// Links each resource type to the HUD element that reward drops fly toward, then hands
		/// each bar or button transform to the visual effects mediator. Init calls this, and it
		/// runs again whenever the career jobs view hides.
		/// </summary>
		public void RegisterFlyInPoints()
		{
			RewardDropItemsView.Register(experienceBarView.flyToRef, GameResourceType.ExperiencePoints);
			RewardDropItemsView.Register(energyBarView.flyToRef, GameResourceType.Energy);
			RewardDropItemsView.Register(cashBarView.flyToRef, (int)GameResourceEnum.Cash);
			RewardDropItemsView.Register(diamondsBarView.flyToRef, (int)GameResourceEnum.Diamonds);
			RewardDropItemsView.Register(playerImageBarView.flyToRef, (int)GameResourceEnum.PlayerImage);
			RewardDropItemsView.Register(gameProgressButton.gameObject, GameResourceType.Clue);
			visualEffectsMediator.SetEnergyView(energyBarView.transform);
			visualEffectsMediator.SetExperienceView(experienceBarView.transform);
			visualEffectsMediator.SetCashView(cashBarView.transform);
			visualEffectsMediator.SetDiamondsView(diamondsBarView.transform);
			visualEffectsMediator.SetRelationshipView(relationshipButton.transform);
			visualEffectsMediator.SetReputationView(playerImageBarView.transform);
			visualEffectsMediator.SetClothesView(dressUpButton.transform);
			visualEffectsMediator.SetFurnitureView(homeImageButton.transform);
			visualEffectsMediator.SetLocationView(mapButton.transform);
		}

		/// <summary>
		/// Removes the map, exit, quest and resource-event listeners. Button, scene, checkpoint and
		/// popup subscriptions are removed in OnDestroy instead. eventManager is null-checked here.
		/// </summary>
		public override void Uninit()
		{
			base.Uninit();

			mapButton.onClick.RemoveAllListeners();
			globalViewModel.quests.OnConversationShown -= OnConversationShownHandler;
			globalViewModel.quests.OnQuestInteractionRequested -= OnQuestInteractionRequestedHandler;
			globalViewModel.quests.OnQuestInteractionFinished -= OnQuestInteractionFinishedHandler;
			exitLocationButton.onClick.RemoveAllListeners();
			if (eventManager != null)
			{
				eventManager.RemoveListener<GameResourceEvent>(HandleGameResourceEvent);
			}
		}

		/// <summary>
		/// Undoes the button listeners and the scene, checkpoint and popup subscriptions that
		/// Uninit leaves in place. Each service is null-checked first.
		/// </summary>
		protected override void OnDestroy()
		{
			base.OnDestroy();

			gameProgressButton.onClick.RemoveAllListeners();
			settingsButton.onClick.RemoveAllListeners();
			homeImageButton.onClick.RemoveAllListeners();
			gearItemButton.onClick.RemoveAllListeners();

			if (sceneManager != null)
			{
				sceneManager.OnSceneLoaded -= HandlerOnSceneLoaded;
			}
			if (checkpointModel != null)
			{
				checkpointModel.OnCheckpointChanged -= HandlerCheckpointChanged;
			}
			if (popupManager != null)
			{
				popupManager.OnHideUIView -= OnHideUIView;
			}
		}
		#region Update view

		/// <summary>
		/// Injects and initializes each resource bar in turn, then leaves value loading to
		/// UpdateView.
		/// </summary>
		public override void UpdateWidgets()
		{
			base.UpdateWidgets();
			
			energyBarView.InjectMono();
			energyBarView.Init();
			
			cashBarView.InjectMono();
			cashBarView.Init();

			experienceBarView.InjectMono();
			experienceBarView.Init();
			
			diamondsBarView.InjectMono();
			diamondsBarView.Init();

			playerImageBarView.InjectMono();
			playerImageBarView.Init();
		}

		public override void EditorUpdateWidgets()
		{
			base.EditorUpdateWidgets();

			UpdateWidgets();
			// In the editor the player image points panel is always forced visible.
			playerImagePointsPanel.gameObject.SetActive(true);
		}

		public void UpdateView()
		{
		    // Does nothing if the resource model was not injected. Otherwise every bar reloads its
		    // values, and the experience bar gets the current experience together with its level.
		    if (resModel != null)
		    {
		        cashBarView.InitValues();
		        diamondsBarView.InitValues();
		        energyBarView.InitValues();
				playerImageBarView.InitValues();

		        var level = resUtils.GetValue(GameResourceEnum.ExperienceLevel);
		        var exp = resUtils.GetValue(GameResourceEnum.Experience);
		        experienceBarView.SetValue(exp, level);
		    }
		}
		
		#endregion

		/// <summary>
		/// Write-only. A missing exit button is skipped silently.
		/// </summary>
		public bool ActivateExitLocationButton
		{
			set
			{
				if (exitLocationButton != null)
				{
				    exitLocationButton.gameObject.SetActive(value);	    
				}
			}
		}

		public void HandlerOnSceneLoaded(SceneSwitchParams sceneParams)
		{
			// The location is stored first because both UpdateMapButton and
			// UpdateExitLocationButton read it. For example, two PlayerImagePins objects in the
			// new scene give a count of 2, which shows the home image panel.
			currentLocation = sceneParams.currentLocation;
			numberOfPlayerImagePins = FindObjectsOfType<PlayerImagePins>().Length;
			UpdateMapButton();
			UpdateButtons();
			UpdateExitLocationButton();
		}
		
		private void InitExitLocationButton()
		{
			exitLocationButton.onClick.AddListener(ExitLocationClickHandler);
		}

		/// <summary>
		/// A ringing phone limits clicks to the phone view and its raycast-target images. When
		/// ringing stops, every raycaster's restriction is reset.
		/// </summary>
		private void OnPhoneIsRingingChanged(bool value)
		{
			if(phoneView == null)
				phoneView = FindObjectOfType<PhoneView>();

			BlockInput(value, phoneView.gameObject);
		}
		
		private void ExitLocationClickHandler()
		{
			// The button stays non-interactable for 0.7 seconds, so further clicks in that window
			// do nothing. The coroutine below turns it back on.
			exitLocationButton.interactable = false;
			NavigationEvent nEvent = new NavigationEvent();
			nEvent.type = NavigationEvent.NavigationEventType.ExitLocationClicked;
			nEvent.dropDownPanel = dropDownPanel;
			nEvent.Dispatch();
			globalViewModel.DispatchOnUpdateTutorial();
			CoroutineExecutor.StartCoroutine(ResetMakeExitLocationButton());
			uiClickEvent.Dispatch();
		}

		IEnumerator ResetMakeExitLocationButton()
		{
			yield return new WaitForSeconds(0.7f);
			exitLocationButton.interactable = true;
		}

		private void OnQuestInteractionRequestedHandler(FenbeVex.QuestEngine.Models.QuestModel quest, bool isPhone)
		{
			UpdateButtons();
		}

		private void OnQuestInteractionFinishedHandler(FenbeVex.QuestEngine.Models.QuestModel quest)
		{
			UpdateButtons();
		}
		
		private void OnConversationShownHandler(bool shown, FenbeVex.DialogEngine.Scripts.ConversationTypeEnum type)
		{
			// A phone conversation starting hides the header and button panel. Any conversation
			// ending shows them again. A non-phone conversation starting leaves them as they are.
			if (type == FenbeVex.DialogEngine.Scripts.ConversationTypeEnum.Phone &&
			    shown != false)
			{
				headerPanel.gameObject.SetActive(false);
				buttonPanel.gameObject.SetActive(false);
			}
			else if (!shown)
			{
				headerPanel.gameObject.SetActive(true);
				buttonPanel.gameObject.SetActive(true);
			}
			
			UpdateButtons();
		}

		private void UpdateDecorationModeButton()
		{
			// The home and gear buttons are refreshed after a 0.4 second delay. The middle panel
			// and experience bar below update at once.
			CoroutineExecutor.StartCoroutine(DelayedDecoModeButtonUpdate());
			bool isDecoMode = sceneManager.CurrentSceneMode == SceneMode.Decoration;
			EventTriggerUnlockUI uiUnlock = middlePanel.GetComponent<EventTriggerUnlockUI>();
			// The middle panel needs its unlock trigger to allow showing and must not be in
			// decoration mode. The experience bar only depends on the mode.
			middlePanel.gameObject.SetActive(uiUnlock.CanShow && !isDecoMode);
			experienceBarPanel.gameObject.SetActive(!isDecoMode);
		}

		IEnumerator DelayedDecoModeButtonUpdate()
		{
		    yield return new WaitForSeconds(0.4f);
		    bool isNormalMode = sceneManager.CurrentSceneMode == SceneMode.Normal;
			EventTriggerUnlockUI homeButtonUiUnlock = homeImageButtonPanel.GetComponent<EventTriggerUnlockUI>();
			// The home and gear buttons exclude each other. The home button shows outside the home
			// office, the gear button inside it, and both also need normal mode and their unlock
			// trigger.
			homeImageButton.gameObject.SetActive(homeButtonUiUnlock.CanShow && isNormalMode && !decorationStoreModel.IsHomeOffice);
			EventTriggerUnlockUI gearItemUiUnlock = gearItemButton.GetComponent<EventTriggerUnlockUI>();
			// The gear button's unlock component is injected here before CanShow is read. The home
			// panel's component is read without this call.
			gearItemUiUnlock.Inject();
			gearItemButton.gameObject.SetActive(gearItemUiUnlock.CanShow && isNormalMode && decorationStoreModel.IsHomeOffice);
			UpdateHomeImageHighlightPin();
		}

		private void ShowDressUpPopup()
		{
			// A new mediator is created and injected on every click.
			PlayerDressUpMediator dressUpMediator = new PlayerDressUpMediator();
			dressUpMediator.Inject();
			dressUpMediator.ShowDressUpPopup();
		}

		private void UpdateMapButton()
		{
			// Runs only with a known location and a nonzero x scale. The map then shows outdoors
			// when no conversation is on, and hides indoors.
			if (mapButton.transform.localScale.x != 0 && currentLocation != null)
			{
				bool locationIsOutdoor = currentLocation.outdoor;
				mapButton.gameObject.SetActive(locationIsOutdoor && !globalViewModel.quests.ConversationShown);
			}
		}

		void MapButtonClickHandler()
		{
			// Works as a toggle. It opens the map when hidden and closes the existing map view
			// when shown.
			if (!popupManager.IsShown<MapView>())
			{
				ShowMap();
			}
			else
			{
				MapView mapView = popupManager.Get<MapView>();
				if (mapView != null)
				{
					mapView.Hide();
				}
			}
		}

		private void HandleGameResourceEvent(GameResourceEvent e)
		{
			switch (e.type)
			{
				// UpdateView adds the event's value to the experience bar. SetView reloads the
				// absolute experience and level instead.
				case GameResourceEvent.GameResourceEventType.UpdateView:
					if (e.config.id == (int)GameResourceEnum.Experience)
					{
	                    experienceBarView.AddValue(e.value);
					}
					break;
				case GameResourceEvent.GameResourceEventType.SetView:
					if (e.config.id == (int)GameResourceEnum.Experience)
					{
						var level = resUtils.GetValue(GameResourceEnum.ExperienceLevel);
						var exp = resUtils.GetValue(GameResourceEnum.Experience);
						experienceBarView.SetValue(exp, level);
					}
					break;
			}
			// Whatever the event type or resource, all bars are refreshed from the current values.
			UpdateView();
		}

		private void HomeImageButtonClicked()
		{
			uiClickEvent.Dispatch();
			// Switches Normal to Decoration, and any mode other than Normal back to Normal.
			sceneManager.CurrentSceneMode = sceneManager.CurrentSceneMode == SceneMode.Normal ? SceneMode.Decoration : SceneMode.Normal;
			UpdateHomeImageHighlightPin();
		}
		
		private void GameObjectEventHandler(GameObjectEvent e)
		{
			if (e.type == typeof(PlayerImagePins))
			{
				// The count becomes the ChildCount of the pins object that raised the event,
				// replacing the scene-wide count taken on load.
				numberOfPlayerImagePins = e.transform.GetComponent<PlayerImagePins>().ChildCount;
				UpdateButtons();
			}
		}

		private void HandlerCheckpointChanged(FenbeVex.CheckpointSystem.CheckpointVO checkpoint)
		{
			UpdateButtons();
		}

		private void UpdateExitLocationButton()
		{

			// The exit button is left unchanged without a location or at zero x scale. Otherwise
			// it is hidden in the poker scene or during a conversation, and shown only indoors.
			if (currentLocation != null) {
			    if (exitLocationButton.transform.localScale.x != 0)
			    {
					if (globalViewModel.PokerScene || globalViewModel.quests.ConversationShown)
					{
						ActivateExitLocationButton = false;
					}
					else
					{
						ActivateExitLocationButton = !currentLocation.outdoor;
					}
			    }
			}
		}
		
		private void UpdateButtons()
		{
			// In skip mode no button refresh happens at all.
			if (!globalViewModel.skipMode)
			{
				CoroutineExecutor.StartCoroutine(DelayedButtonUpdate());
			}
		}

		IEnumerator DelayedButtonUpdate()
		{
			CheckHighlightPin();
			
			globalViewModel.DispatchOnUpdateTutorial();
			UpdateMapButton();
			UpdateExitLocationButton();
		    UpdateMapButton();
			
			bool homeImageButtonState = GetHomeImagePanelShouldBeActive();
			// Both buttons stay non-interactable while waiting. The wait, a zero-second
			// WaitForSeconds that still yields at least one frame, only happens when the panel is
			// expected to be active.
			homeImageButton.interactable = false;
			gearItemButton.interactable = false;

			if (homeImageButtonState)
			{
				yield return new WaitForSeconds(0f);
			}

			homeImageButton.interactable = true;
			gearItemButton.interactable = true;
			globalViewModel.DispatchOnUpdateTutorial();
			// The panel state is read again after the wait, because the pin count may change
			// during it. For example, 0 pins hides the panel and leaves the home button
			// non-interactable.
			homeImageButtonState = GetHomeImagePanelShouldBeActive();
			homeImageButtonPanel.gameObject.SetActive(homeImageButtonState);
			// Only the home button follows the panel state. The gear button stays interactable.
			homeImageButton.interactable = homeImageButtonState;
			
			UpdateHomeImageHighlightPin();
			newClueInfo.CheckToShow(clueModel.HasNewClues());
		}

		private bool GetHomeImagePanelShouldBeActive()
		{
			bool shouldBeActive = numberOfPlayerImagePins > 0;
			return shouldBeActive;
		}

		private void CheckHighlightPin()
		{
			// Any unseen special offer, unseen episode or unseen clothes offer lights the dress-up
			// pin.
			var active = storeUtils.NotYetSeenSpecialOffers.Count > 0 || storeUtils.NotYetSeenEpisodes.Count > 0 || storeUtils.IsNotYetSeenClothesOffers;
			highlightPin.gameObject.SetActive(active);
		}

		private void ShowMap()
		{
			// The flag is set first, and any open map is hidden before a new one is shown.
			globalViewModel.GlobalMapShown = true;
			popupManager.Hide<MapView>();
			popupManager.Show<MapView>();
		}

		private void MaxEnergyHandler(bool value)
		{
			// The refill timer background is hidden while energy is full.
			timerBackground.gameObject.SetActive(!value);
		}

		internal void BlockInput(bool block, GameObject alowedObject = null)
		{
			// The scene's raycasters are looked up on every call. When blocking, alowedObject must
			// not be null, because GetRayCastObjects reads its children.
			MZRaycaster[] raycasters = FindObjectsOfType<MZRaycaster>();

			if (block)
			{
				foreach (MZRaycaster ray in raycasters)
				{
					ray.RestrictClickableObjects(GetRayCastObjects(alowedObject));
				}
			}
			else
			{
				foreach (MZRaycaster ray in raycasters)
				{
					ray.ResetRestriction();
				}
			}
		}
		
		/// <summary>
		/// The set holds the allowed object and every child, active or not, whose Image is a
		/// raycast target.
		/// </summary>
		private static HashSet<GameObject> GetRayCastObjects(GameObject alowedObject)
		{
			var objectsToStillCollide = new List<GameObject>();
			objectsToStillCollide.Add(alowedObject);

			Image[] images = alowedObject.GetComponentsInChildren<Image>(true);
			foreach (Image image in images)
			{
				if (image.raycastTarget)
				{
					objectsToStillCollide.Add(image.gameObject);
				}
			}
			return objectsToStillCollide.ToHashSet();
		}

		private void UpdateHomeImageHighlightPin()
		{
			// The pin shows only when the home button is active and the decoration store reports
			// new items.
			homeImageHighlightPin.gameObject.SetActive(homeImageButton.IsActive() && decorationStoreModel.HasNewItems());
		}

	}
}
