/*
 * Drives the on-screen tutorial hints for the current tutorial quest. Every UI, scene, checkpoint,
 * conversation and quest event it hears only sets a dirty flag. A coroutine checks that flag every
 * quarter second and then runs a single re-evaluation. Each re-evaluation clears the old hints,
 * builds a sensors snapshot and asks each registered helper state whether it applies, allowing at
 * most one match. The matching state supplies the highlight prefab, helper text, finger pointer
 * and optional click restriction. Init must run before any of this, and Uninit stops the coroutine
 * and detaches the handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Hollywood.Configs;
using Hollywood.Models;
using FenbeVex.Core.UI;
using FenbeVex.DialogEngine.Scripts;
using FenbeVex.Game;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.CommonUI;
using FenbeVex.Game.Events;
using FenbeVex.Game.QuestSystem.Managers;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex.IoC.MCVS;
using FenbeVex.NavigationSystem;
using FenbeVex.Patterns;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.SceneSystem;
using FenbeVex.ResourcesEngine;
using FenbeVex.Utilities;
using Hollywood.Views.FTUE;
using FenbeVex.CheckpointSystem;
using FenbeVex.LocationSystem;
using FenbeVex.Localization;
using FenbeVex.QuestEngine.Tutorial.TutorialHelperStates;
using FenbeVex.RelationshipSystem;
using FenbeVex.UI;
using UnityEngine;
using UnityEngine.UI;

namespace FenbeVex.QuestEngine.Tutorial
{
	/// <summary>
	/// Init dereferences almost every injected field, so it must only be called once those fields
	/// are set.
	/// </summary>
	public class QuestsManagerTutorial : ISingleton, Injectable, IManager 
	{
		[Inject] private GlobalViewModel viewModel;

		[Inject] private IScenesManager scenesManager;

		[Inject] private PopUpManager popUpManager;

		[Inject] private INavigationManager navigationManager;

		[Inject] private IWidgetManager widgetManager;
		[Inject] private IResourceManager resourceManager;

		[Inject] private IQuestsModel questsModel;

		[Inject] private IQuestUtilities questUtils;

		[Inject] private ICheckpointModel checkpointModel;
		[Inject] private LocationModel locationModel;
		[Inject] private LocationConfigCollection locationConfig;

		[Inject] private Hollywood.Configs.Config config;

		[Inject] private ILocalizationManager localization;
		[Inject] private IRomanticAppointmentUtilis romanticAppointmentUtils;
		[Inject] private IQuestVisualUtility questVisualUtility;
		[Inject] private IEventManager eventManager;

		[Inject] private ILogger logger;

		/// <summary>
		/// The single live instance of a highlight prefab; ResetHints and HandleSceneLoaded destroy
		/// it, and PositionTheHighlightButton instantiates a new one.
		/// </summary>
		public GameObject highlightAnim;

		/// <summary>
		/// Prefab templates loaded in Init and handed to helper states; the code here instantiates
		/// copies of them rather than parenting these objects.
		/// </summary>
		public GameObject animationStarBurst;
		public GameObject animationHighlightBackground;
		public GameObject animationCircular;
		public GameObject animationTaskPin;
		public GameObject animationSquared;
		public GameObject animationFurnitureShop;
		public GameObject animationFurnitureShopBuyButton;
		public GameObject animationSelectCharacter;
		public GameObject animationSelectEdie;

		/// <summary>
		/// Set just before an update is requested; states get this manager through the sensors, so
		/// they can read which popup last opened or closed.
		/// </summary>
		public Type lastShowPopupName;
		public Type lastHidePopupName;

		/// <summary>
		/// The one helper state chosen by the last evaluation; it is null after ResetHints or when
		/// no state matched.
		/// </summary>
		public TutorialHelperStates.TutorialHelperState ActiveState { get; private set; }

		public enum TutorialQuestActionState
		{
			ScrollToObject,
			ScrollToDoor,
			ClickGlobalMap
		}

		private FingerPointerView swipeArrow;
		private GameObject swipeParent;

		/// <summary>
		/// Registration order does not pick a winner, because HighlightQuestPath throws when more
		/// than one state matches.
		/// </summary>
		private IList<TutorialHelperStates.TutorialHelperState> helperStates;

		private CoroutineExecutor.CoroutineItem updateTutorialCoroutine;

		/// <summary>
		/// Dirty flag read by UpdateTutorial. Any number of events within one 0.25 s tick collapse
		/// into a single evaluation.
		/// </summary>
		private bool bUpdateTutorial = false;

		public void Init() {
			updateTutorialCoroutine = CoroutineExecutor.StartCoroutine(UpdateTutorial());

			viewModel.quests.OnConversationShown += OnConversationShownHandler;
			viewModel.OnUpdateTutorial += TryToHighlightTutorialQuestPath;

			viewModel.OnLocationSceneLoadedAndProcessed += HandleSceneLoaded;
			checkpointModel.OnCheckpointChanged += OnCheckpointChangedHandler;
			scenesManager.OnSceneModeChanged += OnSceneModeChangedHandler;
			popUpManager.OnShowUIView += OnShowUIView;
			popUpManager.OnHideUIView += OnHideUIView;
			widgetManager.OnWidgetHidden += OnUIChanged;

			// Quest events trigger an update only when the quest's config is marked as a tutorial.
			eventManager.AddListener<QuestModelEvent>(QuestModelEventHandler);

			animationStarBurst = resourceManager.Load<HighlightBackground>().gameObject;
			animationHighlightBackground = resourceManager.Load<HighlightBackground>().gameObject;
			animationCircular = resourceManager.Load<ParticlesViewCircular>().gameObject;
			animationTaskPin = resourceManager.Load<ParticleHighlight>().gameObject;
			animationSquared = resourceManager.Load<ParticlesViewSquared>().gameObject;
			animationFurnitureShop = resourceManager.Load<ParticlesViewFurnitureShop>().gameObject;
			animationFurnitureShopBuyButton = resourceManager.Load<ParticlesViewFurnitureShopBuyButton>().gameObject;
			animationSelectCharacter = resourceManager.Load<ParticlesViewSelectCharacter>().gameObject;
			animationSelectEdie = resourceManager.Load<ParticlesViewChooseCharacter>().gameObject;

			// Built after the prefabs are loaded, because the states below receive those prefab
			// references.
			helperStates = new List<TutorialHelperStates.TutorialHelperState>();

			var enterTheDoor = new TutorialHelperStateEnterTheDoor();
			enterTheDoor.SetAnimationPrefab(animationSquared);
			helperStates.Add(enterTheDoor);

			var openGlobalMap = new TutorialHelperStateOpenGlobalMap();
			openGlobalMap.SetAnimationPrefab(animationSquared);
			helperStates.Add(openGlobalMap);

			var pressDialogButton = new TutorialHelperStatePressDialogButton();
			pressDialogButton.SetAnimationPrefab(animationSquared);
			helperStates.Add(pressDialogButton);

			var pressConversation = new TutorialHelperStatePressConversation();
			pressConversation.SetAnimationPrefab(animationSquared);
			helperStates.Add(pressConversation);

			var pickUpPhone = new TutorialHelperStatePickUpPhone();
			pickUpPhone.SetAnimationPrefab(animationStarBurst);
			helperStates.Add(pickUpPhone);

			var globalMapNavigation = new TutorialHelperStateGlobalMapNavigation();
			globalMapNavigation.SetAnimationPrefab(animationStarBurst);
			helperStates.Add(globalMapNavigation);

			var clickUIItem = new TutorialHelperStateClickUIItem();
			clickUIItem.SetAnimationPrefabs(animationSquared, animationStarBurst);
			helperStates.Add(clickUIItem);

			var startRepeatableQuest = new TutorialHelperStateStartRepeatableQuest();
			startRepeatableQuest.SetAnimationPrefab(animationSquared);
			helperStates.Add(startRepeatableQuest);

			var selectCharacter = new TutorialHelperStateRepeatableQuestSelectCharacter();
			selectCharacter.SetAnimationPrefab(animationSelectCharacter);
			helperStates.Add(selectCharacter);

			var selectEdie = new TutorialHelperStateRepeatableQuestSelectEdie();
			selectEdie.SetAnimationPrefab(animationSelectEdie);
			helperStates.Add(selectEdie);

			var statusTutorial = new TutorialHelperStateStatusTutorial();
			statusTutorial.SetAnimationPrefab(animationSquared);
			helperStates.Add(statusTutorial);

			// These states get no prefab here; if their GetAnimationPrefab returns null,
			// PositionTheHighlightButton places nothing.
			helperStates.Add(new TutorialHelperStateClickPin());
			helperStates.Add(new TutorialHelperStateOpenRelationshipPopup());
			helperStates.Add(new TutorialHelperStateStartAppointment());
			helperStates.Add(new TutorialHelperStateRelationshipQuestClickSidebarItem());
			helperStates.Add(new TutorialHelperStateOpenDecoMode());
			helperStates.Add(new TutorialHelperStateClickTheDecoPin());
			helperStates.Add(new TutorialHelperStateSelectFurnitureItem());
			helperStates.Add(new TutorialHelperStateClickOkInFurnitureShop());
			helperStates.Add(new TutorialHelperStateConfirmBuyFurniture());
			helperStates.Add(new TutorialHelperStateClickCareerItem());
			helperStates.Add(new TutorialHelperStateStartCareerJob());
			
			// Each state is injected only after the full list is built.
			foreach (var state in helperStates)
				state.Inject();
		}

		/// <summary>
		/// Stops the coroutine and detaches every handler attached in Init. It does not call
		/// ResetHints, so a pointer or highlight already on screen stays.
		/// </summary>
		public void Uninit() {
			if (updateTutorialCoroutine != null)
			{
				CoroutineExecutor.StopCoroutine(updateTutorialCoroutine);
				updateTutorialCoroutine = null;
			}
			
			viewModel.quests.OnConversationShown -= OnConversationShownHandler;
			viewModel.OnUpdateTutorial -= TryToHighlightTutorialQuestPath;

			viewModel.OnLocationSceneLoadedAndProcessed -= HandleSceneLoaded;
			checkpointModel.OnCheckpointChanged -= OnCheckpointChangedHandler;
			scenesManager.OnSceneModeChanged -= OnSceneModeChangedHandler;
			popUpManager.OnShowUIView -= OnShowUIView;
			popUpManager.OnHideUIView -= OnHideUIView;
			widgetManager.OnWidgetHidden -= OnUIChanged;
			
			eventManager.RemoveListener<QuestModelEvent>(QuestModelEventHandler);
		}

		/// <summary>
		/// Events for non-tutorial quests are ignored.
		/// </summary>
		void QuestModelEventHandler(QuestModelEvent e) {
			if (e.quest.config.isTutorial)
				TryToHighlightTutorialQuestPath();
		}

		void OnCheckpointChangedHandler(CheckpointVO checkpoint) {
			TryToHighlightTutorialQuestPath();
		}

		void OnSceneModeChangedHandler(SceneMode sceneModel) => TryToHighlightTutorialQuestPath();

		void OnConversationShownHandler(bool conversationShown, ConversationTypeEnum type) => TryToHighlightTutorialQuestPath();

		/// <summary>
		/// A back-button confirm popup only clears raycaster restrictions; it neither records its
		/// type nor schedules a re-evaluation.
		/// </summary>
		void OnShowUIView(IPopUpView view) {
			if (view is IBackButtonConfirmPopup)
				ResetRaycaster();
			else {
				this.lastShowPopupName = view.GetType();
				TryToHighlightTutorialQuestPath();
			}
		}
		void OnHideUIView(IPopUpView view) {
			this.lastHidePopupName = view.GetType();
			TryToHighlightTutorialQuestPath();
		}
		void OnUIChanged(UIView view) {
			TryToHighlightTutorialQuestPath();
		}

		/// <summary>
		/// Only raises the flag, so handlers can call it freely. The actual work happens on the
		/// next coroutine tick.
		/// </summary>
		void TryToHighlightTutorialQuestPath() {
			this.bUpdateTutorial = true;
		}

		/// <summary>
		/// Runs until Uninit stops it. Hints are torn down on every evaluation, even when the quest
		/// is unchanged, and then rebuilt from scratch.
		/// </summary>
		IEnumerator UpdateTutorial() {
			while (true) {
				if (this.bUpdateTutorial) {
					this.bUpdateTutorial = false;
					var questWithTutorial = questUtils.GetTutorialQuest();
					this.ResetHints();
					// The restriction is lifted only while a quest is active. HighlightQuestPath
					// applies it again if the new state blocks input.
					if (viewModel.tutorialViewModel.currentActiveQuest != null)
						ResetRaycaster();
					
					// Without a quest, a scene config or a scene name, the hints stay cleared and
					// currentActiveQuest is left as it was.
					if (questWithTutorial != null && viewModel.CurrentSceneConfig != null &&
					    !string.IsNullOrEmpty(viewModel.CurrentSceneConfig.SceneName))
					{
						HighlightQuestPath(questWithTutorial);
					}
				}
				yield return new WaitForSeconds(0.25f);
			}
		}

		void ResetRaycaster()
		{
			var raycasters = UnityEngine.Object.FindObjectsOfType<MZRaycaster>();
			foreach (var raycaster in raycasters)
			{
				raycaster.ResetRestriction();
			}
		}

		/// <summary>
		/// For a collected, finished or failed quest, the helper state and active quest are cleared
		/// only if this quest is the tracked one; otherwise nothing changes.
		/// </summary>
		void HighlightQuestPath(QuestModel quest) {
			if (quest.State == QuestStateEnum.Collected || quest.State == QuestStateEnum.Finished ||
			    quest.State == QuestStateEnum.Failed) {
				if (viewModel.tutorialViewModel.currentActiveQuest == quest) {
					viewModel.tutorialViewModel.HelperTextState = null;
					viewModel.tutorialViewModel.currentActiveQuest = null;
				}

				return;
			}

			viewModel.tutorialViewModel.currentActiveQuest = quest;

			RectTransform objectTransform = null;
			// The true call feeds currentQuestSceneObjects and the false call feeds
			// allQuestSceneObjects in the sensors.
			var currentObjects = quest.GetQuestSceneObjects(true, viewModel.CurrentSceneConfig.SceneName);
			var allObjects = quest.GetQuestSceneObjects(false, viewModel.CurrentSceneConfig.SceneName);

			var activeStates = new List<TutorialHelperStates.TutorialHelperState>();
			var sensors = new TutorialStateSensors {
				allQuestSceneObjects = allObjects,
				currentQuestSceneObjects = currentObjects,
				curSceneName = viewModel.CurrentSceneConfig.SceneName,
				quest = quest,
				locationsModel = locationModel,
				locationConfig = locationConfig,
				viewModel = viewModel,
				config = config,

				popUpManager = popUpManager,
				widgetManager = widgetManager,
				sceneMode = scenesManager.CurrentSceneMode,
				questsManagerTutorial = this,
				navigationManager = navigationManager,
				localization = localization,
				resManager = resourceManager,
				romanticAppointmentUtils = romanticAppointmentUtils,

				logger = logger
			};
			
			// Every state is queried and each call overwrites objectTransform. After the loop it
			// therefore holds the last state's value, which is why the winner is queried again
			// below.
			foreach (var state in helperStates) {
				var isActive = state.isActive(sensors, out objectTransform);
				if (isActive)
					activeStates.Add(state);
			}

			ActiveState = null;

			if (activeStates.Count > 0) {
				viewModel.AltFingerPointer = quest.config.altFingerPointer;
				// With two matches, values becomes ",StateA,StateB" and the exception carries that
				// list. AltFingerPointer has already been set, and the old hints were cleared
				// beforehand.
				if (activeStates.Count > 1) {
					string values = string.Empty;
					foreach (var state in activeStates) {
						values += ',' + state.GetType().Name;
					}

					throw new Exception($"Multiple States are currently active {values} quest:{quest.config.name}");
				}

				ActiveState = activeStates.First();
				// Repeated so that objectTransform holds the chosen state's target rather than the
				// last-queried state's.
				ActiveState.isActive(sensors, out objectTransform);
				viewModel.TutorialTargetObject = objectTransform;

				// This must come before the helper text is set, because it may create
				// highlightAnim, whose visibility is settled at the end of this method.
				PositionTheHighlightButton(objectTransform, ActiveState, sensors);

				viewModel.tutorialViewModel.HelperTextRight = ActiveState.ShouldUseRightHelperTextSidebar(sensors);
				viewModel.tutorialViewModel.HelperText = !quest.config.hideHelperText
					? ActiveState.GetHelperText(quest, sensors)
					: null;
				viewModel.tutorialViewModel.HelperTextState = ActiveState;
				// The finger pointer needs a target transform; states that match without one get
				// text and highlight only.
				if (objectTransform != null) {
					if (ActiveState.IsSwipeArrowActive(sensors) || ActiveState.HasFingerTapAnimation(sensors))
						ShowSwipeArrow(sensors, ActiveState);
				}

				// The allowed objects are applied to each MZRaycaster found in the scene;
				// UpdateTutorial lifts this on the next evaluation.
				if (ActiveState.ShouldBlockInput(sensors)) {
					var raycasters = UnityEngine.Object.FindObjectsOfType<MZRaycaster>();
					foreach (var raycaster in raycasters)
						raycaster.RestrictClickableObjects(ActiveState.AllowedInputObjects(sensors));
				}
			} else {
				if(highlightAnim != null)
					ActiveHighlightAnim = false;
				viewModel.tutorialViewModel.HelperTextState = null;
			}
			

			// This overrides the true set by PositionTheHighlightButton. For example, an active
			// state with a conversation showing leaves the highlight hidden.
			if (highlightAnim != null) {
				ActiveHighlightAnim = viewModel.tutorialViewModel.HelperTextState != null &&
				                      !viewModel.quests.ConversationShown;
			}
		}

		/// <summary>
		/// Picks the canvas for the pointer. Outside a conversation, the game UI panel is used when
		/// the global map is shown and the target is not inside a popup; otherwise the UI canvas is
		/// used. During a conversation the world canvas is used at half the normal scale.
		/// </summary>
		void ShowSwipeArrow(TutorialStateSensors sensors, TutorialHelperStates.TutorialHelperState activeState) {
			var gameUIPanel = this.Resolve<GameUIPanelView>().transform;
			var parent = this.Resolve<UICanvasView>().transform;
			var worldParent = this.Resolve<WorldUICanvasView>().transform;
			var isPopup = viewModel.tutorialTargetObject != null &&
			              viewModel.tutorialTargetObject.gameObject.GetComponentInParent<PopupView>() != null;
			var isDecoShopOpened = UnityEngine.Object.FindObjectOfType<Hollywood.Views.DecorationViews.DecorationShopView>() != null;

			// Falls back to Camera.main; if neither camera exists, no pointer is shown.
			var camera = this.Resolve<CameraView>().As<UnityEngine.Camera>() ?? UnityEngine.Camera.main;
			if (camera != null) {
				Transform hudParent;
				bool isWorldMode;
				if (sensors.viewModel.quests.ConversationShown == false) {
					hudParent = sensors.viewModel.GlobalMapShown == true && !isPopup ? gameUIPanel : parent;
					isWorldMode = false;
				}
				else {
					hudParent = worldParent;
					isWorldMode = true;
				}

				// Created lazily, but since ResetHints destroys it before every evaluation, a new
				// parent is normally built each time.
				if (swipeParent == null) {
					swipeParent = new GameObject("SwipeParent");
				}
				swipeParent.transform.SetParent(hudParent, false);
				if (isWorldMode) {
					swipeParent.transform.localScale = Vector3.one * 0.4f;
				}
				else {
					swipeParent.transform.localScale = Vector3.one * 0.8f;
				}

				swipeArrow = widgetManager.Show<FingerPointerView>(swipeParent.transform);
				swipeArrow.SetData(sensors, activeState, true, true);
				// Over a popup or the open decoration shop, the pointer is moved last so it draws
				// on top. Directly under the UI canvas it sits at index 1, behind later siblings.
				if (isPopup || isDecoShopOpened)
				{
					swipeParent.transform.SetAsLastSibling();
				}
				else if (swipeParent.transform.parent == parent)
				{
					swipeParent.transform.SetSiblingIndex(1);
				}
			}
		}

		/// <summary>
		/// Clears the chosen state and destroys the highlight, pointer and pointer parent. Unity's
		/// Destroy takes effect at the end of the frame, but the references are nulled immediately.
		/// </summary>
		public void ResetHints() {
			ActiveState = null;
			if (highlightAnim != null) {
				UnityEngine.Object.Destroy(highlightAnim.gameObject);
				highlightAnim = null;
			}

			if (swipeArrow != null) {
				UnityEngine.Object.Destroy(swipeArrow.gameObject);
				swipeArrow = null;
			}
			
			if (swipeParent != null) {
				UnityEngine.Object.Destroy(swipeParent);
				swipeParent = null;
			}
		}

		/// <summary>
		/// Hides or shows the pointer without destroying it; does nothing when no pointer exists.
		/// </summary>
		public void SetFingerActive(bool value) {
			if (swipeArrow != null)
				swipeArrow.gameObject.SetActive(value);
		}

		/// <summary>
		/// Attaches the state's highlight instance to the target. A child named AnimationHolder is
		/// emptied and used as the parent. Otherwise the instance becomes the target's first child,
		/// which Unity UI draws beneath its other children.
		/// </summary>
		void PositionTheHighlightButton(Transform transform, TutorialHelperStates.TutorialHelperState state,
			TutorialStateSensors sensors) {
			var highlightPrefab = state.GetAnimationPrefab(sensors);
			if (highlightPrefab == null)
				return;

			if (highlightAnim == null || highlightAnim.name != highlightPrefab.name)
				highlightAnim = UnityEngine.Object.Instantiate(highlightPrefab);

			var animationHolder = transform == null ? null : transform.Find("AnimationHolder");
			if (animationHolder != null) {
				animationHolder.RemoveChildren();
			
				highlightAnim.transform.SetParent(animationHolder, false);
			}
			else {
				highlightAnim.transform.SetParent(transform, false);
				highlightAnim.transform.SetAsFirstSibling();
			}

			var actualParent = highlightAnim.transform.parent;
			// Copies the parent's layer to every child of the highlight, so cameras that filter by
			// layer render it with the target.
			if (actualParent != null) {
				var transformComponents = highlightAnim.GetComponentsInChildren<Transform>();
				transformComponents.ForEach(x => x.gameObject.layer = actualParent.gameObject.layer);
			}

			ActiveHighlightAnim = true;
		}

		/// <summary>
		/// Write-only toggle; callers check highlightAnim for null before setting it.
		/// </summary>
		bool ActiveHighlightAnim {
			set { highlightAnim.gameObject.SetActive(value); }
		}

		/// <summary>
		/// Only the highlight instance is destroyed on scene load; the pointer and its parent are
		/// left for the next ResetHints.
		/// </summary>
		void HandleSceneLoaded(SceneSwitchParams para, Action cb) {
			if (highlightAnim != null) {
				UnityEngine.Object.Destroy(highlightAnim.gameObject);
				highlightAnim = null;
			}
		}
	}
}
