/*
 * Runs the quest sidebar on the game UI panel: a list of up to five open quests, a phone entry for
 * grind quests, a details panel for the selected quest, a grind-quest panel, and a left or right
 * helper-text sidebar for tutorials. Init creates the sidebar view and subscribes to quest,
 * tutorial, scene, popup, navigation, click and resource events, and Uninit removes those
 * subscriptions. Most updates run in coroutines after fixed waits of 0.25 s or 1 s, and the
 * visibility decisions read the current state when they finally run. Selection is exclusive across
 * quest items and external item controllers through DeselectAllExcept. Newly unlocked quests wait
 * in a set and are animated one at a time once no popup, conversation or decoration mode blocks
 * them.
 */
using FenbeVex.Core.UI;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.Characters;
using FenbeVex.Game.CommonUI;
using FenbeVex.DialogEngine.Scripts;
using FenbeVex.Game.Events;
using FenbeVex.Game.QuestSystem.Utilities;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex.IoC.MCVS;
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.LocationSystem;
using FenbeVex.Patterns;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Tutorial;
using TutorialHelperStates = FenbeVex.QuestEngine.Tutorial.TutorialHelperStates;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.ResourcesEngine;
using FenbeVex.RomanceSystem;
using FenbeVex.SceneSystem;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Events;
using FenbeVex.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Hollywood.Configs;

namespace Hollywood.Views.Sidebar
{
	public class SidebarManager : ISingleton, Injectable, IManager
	{
		[Inject]
		private GlobalViewModel viewModel;

		[Inject]
		private IQuestsModel questsModel;

		[Inject]
		private IQuestUtilities questUtils;

		[Inject]
		private PopUpManager popupManager;

		[Inject]
		private IWidgetManager widgetManager;

		[Inject]
		private UICanvasView uiCanvasView;

		[Inject]
		private GameUIPanelView gameUIPanelView;

		[Inject]
		private IEventManager eventManager;

		[Inject]
		private IScenesManager scenesManager;

		[Inject]
		private IQuestCollectionConfig questCollection;

		/// <summary>
		/// Set by ConversationActiveEventHandler. While true, the sidebar stays hidden and
		/// CheckUpdateQuestList does not start unlock animations.
		/// </summary>
		public bool conversationActive;

		[Inject]
		private ITimeProvider timeProvider;

		[Inject]
		private CharactersModel charactersModel;

		/// <summary>
		/// Once StopUpdate sets this, UpdateQuestListWithDelay exits before rebuilding. Nothing in
		/// this class clears it.
		/// </summary>
		public bool stopUpdate;

		[Inject]
		private IResourceManager resourceManager;

		[Inject]
		private Config config;

		private Transform gameUIPanel;

		private Transform uiCanvas;

		private Hollywood.Views.QuestsViews.Sidebar.Quests.QuestsSidebarView questsSidebarView;

		private Hollywood.Views.QuestsViews.Sidebar.HelperTexts.HelperTextSidebar currentHelperTextSidebar;

		private Hollywood.Views.QuestsViews.Sidebar.HelperTexts.HelperTextSidebar helperTextSidebarLeft;

		private Hollywood.Views.QuestsViews.Sidebar.HelperTexts.HelperTextSidebar helperTextSidebarRight;

		/// <summary>
		/// Set when a dress-up landing view hides the helper text. OnHideUIView uses it to show the
		/// helper text again when that view closes.
		/// </summary>
		private bool helperSidbarViewTemporarilyDisbaled;

		/// <summary>
		/// Created lazily by GetItemDetailsItem and reset to null by OnItemDetailsDestroyed when
		/// the widget is destroyed.
		/// </summary>
		private Hollywood.Views.QuestsViews.Sidebar.Quests.QuestSidebarDetailsItem questSidebarDetailsItemCached;

		private Hollywood.Views.QuestsViews.Sidebar.Quests.QuestSidebarGrindQuestItem questSidebarGrindquestItemCached;

		/// <summary>
		/// Quests waiting for their unlock animation. While this set is non-empty,
		/// CheckUpdateQuestList plays animations instead of rebuilding the list.
		/// </summary>
		private HashSet<QuestModel> unlockedList = new HashSet<QuestModel>();

		/// <summary>
		/// Keeps one view model per quest, so a quest shown again after a rebuild gets the same
		/// view model. Entries are never removed here.
		/// </summary>
		private Dictionary<QuestModel, Hollywood.Views.QuestsViews.Sidebar.Quests.QuestSidebarItemViewModel> viewModels = new Dictionary<QuestModel, Hollywood.Views.QuestsViews.Sidebar.Quests.QuestSidebarItemViewModel>();

		/// <summary>
		/// Grind-quest entry created on the first list rebuild and reused afterwards.
		/// </summary>
		private Hollywood.Views.QuestsViews.Sidebar.Quests.QuestSidebarViewPhoneItem phone;

		/// <summary>
		/// Quest item widgets of the current list. ResetAllQuestViews empties it before each
		/// rebuild, and GetQuestItem reuses an inactive entry only if one is still present.
		/// </summary>
		private List<Hollywood.Views.QuestsViews.Sidebar.Quests.QuestSidebarViewItem> itemViews = new List<Hollywood.Views.QuestsViews.Sidebar.Quests.QuestSidebarViewItem>();

		/// <summary>
		/// External items registered through AddItem. They are parented into the sidebar panel and
		/// take part in exclusive selection.
		/// </summary>
		private List<ISidebarItemController> sidebarItemControllers = new List<ISidebarItemController>();

		/// <summary>
		/// Quest whose unlock animation coroutine has started. PlayUnlockAnimation uses it to avoid
		/// starting a second run for the same quest, and RemoveUnlockedFromList clears it.
		/// </summary>
		private QuestModel unlockingQuest;

		/// <summary>
		/// True while a collected-quest animation is pending. QuestModelEventHandler drops quest
		/// events until CheckUpdateQuestListWithDelay clears it one second later.
		/// </summary>
		private bool checkingUpdateQuestsList;

		/// <summary>
		/// Reused for every dispatch. Its view is the sidebar view, so UIClickEventHandler ignores
		/// the clicks this class reports about itself.
		/// </summary>
		private UIClickEvent uiClickEvent;

		[Inject]
		private IRomanceModel romanceModel;

		/// <summary>
		/// Set by the SidebarMode setter. While true, ShowSidebar keeps the quest panel hidden and
		/// UpdateSidebarActivation hides it at once.
		/// </summary>
		public bool HelperTextActive { get; set; }

		/// <summary>
		/// The sidebar view is created before anything else, because SetupItem, the handlers and
		/// the coroutines all use it. AddItem skips setup while the view is missing, so the
		/// UpdateItems call at the end sets up any controller added before Init.
		/// </summary>
		public void Init()
		{
			uiCanvas = uiCanvasView.transform;
			gameUIPanel = gameUIPanelView.transform;
			questsSidebarView = widgetManager.Show<Hollywood.Views.QuestsViews.Sidebar.Quests.QuestsSidebarView> (gameUIPanel, false, true, false, false);
			// QuestModelEvent gets two handlers. This one re-evaluates the sidebar mode, and
			// QuestModelEventHandler, added below, refreshes the quest list.
			eventManager.AddListener<QuestModelEvent>(QuestModelChangedHandler);
			viewModel.tutorialViewModel.OnModelChanged += UpdateSidebars;
			scenesManager.OnSceneModeChanged += OnSceneModeChangedHandler;
			popupManager.OnShowUIView += OnShowUIView;
			popupManager.OnHideUIView += OnHideUIView;
			uiClickEvent = new UIClickEvent();
			uiClickEvent.view = questsSidebarView;
			eventManager.AddListener<QuestModelEvent>(QuestModelEventHandler);
			viewModel.quests.OnConversationShown += ConversationActiveEventHandler;
			eventManager.AddListener<NavigationEvent>(NavigationEventHandler);
			viewModel.OnLocationSceneLoadedAndProcessed += HandleSceneLoaded;
			eventManager.AddListener<UIClickEvent>(UIClickEventHandler);
			eventManager.AddListener<GameResourceEvent>(GameResourceEventHandler);
			viewModel.OnUpdateTutorial += CheckUpdateQuestList;
			UpdateSidebars();
			UpdateItems();
		}

		/// <summary>
		/// Each group is null-checked, so this can run even when injection or Init did not
		/// complete.
		/// </summary>
		public void Uninit()
		{
			if (questSidebarDetailsItemCached != null)
			{
				questSidebarDetailsItemCached.OnDestroyed -= OnItemDetailsDestroyed;
			}
			if (viewModel != null)
			{
				viewModel.quests.OnConversationShown -= ConversationActiveEventHandler;
				viewModel.OnLocationSceneLoadedAndProcessed -= HandleSceneLoaded;
				viewModel.OnUpdateTutorial -= CheckUpdateQuestList;
				viewModel.tutorialViewModel.OnModelChanged -= UpdateSidebars;
			}
			if (eventManager != null)
			{
				eventManager.RemoveListener<QuestModelEvent>(QuestModelEventHandler);
				eventManager.RemoveListener<QuestModelEvent>(QuestModelChangedHandler);
				eventManager.RemoveListener<NavigationEvent>(NavigationEventHandler);
				eventManager.RemoveListener<UIClickEvent>(UIClickEventHandler);
				eventManager.RemoveListener<GameResourceEvent>(GameResourceEventHandler);
			}
			if (popupManager != null)
			{
				popupManager.OnShowUIView -= OnShowUIView;
				popupManager.OnHideUIView -= OnHideUIView;
			}
			if (scenesManager != null)
			{
				scenesManager.OnSceneModeChanged -= OnSceneModeChangedHandler;
			}
		}

		/// <summary>
		/// Closes both cached panels, moves the given details view under the sidebar view, and
		/// positions it one frame later against the item's top-right offset through
		/// PointDetailsToItem.
		/// </summary>
		public void ShowDetails(Hollywood.Views.QuestsViews.Sidebar.Quests.ISidebarItemView itemView, ISidebarDetailsItemView detailsView)
		{
			if (questSidebarDetailsItemCached != null)
			{
				questSidebarDetailsItemCached.Active = false;
			}
			if (questSidebarGrindquestItemCached != null)
			{
				questSidebarGrindquestItemCached.Active = false;
			}
			detailsView.MyRectTransform.SetParent(questsSidebarView.transform, false);
			detailsView.Active = true;
			CoroutineExecutor.StartCoroutine(PointDetailsToItem(detailsView, itemView.MyRectTransform.offsetMax));
		}

		/// <summary>
		/// Setup is deferred until Init when the sidebar view does not exist yet. The controller is
		/// always registered, and the lists are refreshed afterwards.
		/// </summary>
		public void AddItem(ISidebarItemController itemController)
		{
			if (questsSidebarView != null)
			{
				SetupItem(itemController);
			}
			sidebarItemControllers.Add(itemController);
			UpdateLists();
		}

		/// <summary>
		/// Deselects the controller before removing and destroying it. The lists are not refreshed
		/// here.
		/// </summary>
		public void RemoveItem(ISidebarItemController itemController)
		{
			itemController.Selected = false;
			sidebarItemControllers.Remove(itemController);
			itemController.Destroy();
		}

		/// <summary>
		/// With helper text showing, the quest panel is hidden immediately. Otherwise
		/// ActivateSidebarWithDelay shows it after one second, once no popup is open.
		/// </summary>
		public void UpdateSidebarActivation()
		{
			if (!HelperTextActive)
			{
				CoroutineExecutor.StartCoroutine(ActivateSidebarWithDelay());
			}
			else
			{
				ShowSidebar(false);
			}
		}

		public void UpdateLists()
		{
			CheckUpdateQuestList();
			if (currentHelperTextSidebar != null)
			{
				currentHelperTextSidebar.UpdateTextList();
			}
		}

		public void StopUpdate()
		{
			questsSidebarView.gameObject.SetActive(false);
			stopUpdate = true;
		}

		public void AddUnlockedToList(QuestModel quest)
		{
			if (!unlockedList.Contains(quest))
			{
				unlockedList.Add(quest);
				CheckUpdateQuestList();
			}
		}

		public void RemoveUnlockedFromList(QuestModel quest)
		{
			unlockingQuest = null;
			unlockedList.Remove(quest);
			CheckUpdateQuestList();
		}

		/// <summary>
		/// With no pending unlocks, the list is rebuilt after 0.25 s. With pending unlocks and no
		/// conversation, an animation is started instead. With pending unlocks during a
		/// conversation nothing happens, and a later call or OnHideUIView can start the animation.
		/// </summary>
		public void CheckUpdateQuestList()
		{
			if (unlockedList.Count == 0)
			{
				CoroutineExecutor.StartCoroutine(UpdateQuestListWithDelay());
			}
			else if (unlockedList.Count > 0 && !conversationActive)
			{
				TryToPlayUnlockAnimation();
			}
		}

		private void UpdateItems()
		{
			foreach (ISidebarItemController sidebarItemController in sidebarItemControllers)
			{
				SetupItem(sidebarItemController);
			}
		}

		/// <summary>
		/// Each call adds a selection handler, so that selecting this controller deselects every
		/// other quest item and controller.
		/// </summary>
		private void SetupItem(ISidebarItemController itemController)
		{
			itemController.Transform.SetParent(questsSidebarView.sidebarsPanel, false);
			itemController.OnSelectionChange += delegate(bool selected)
			{
				if (selected)
				{
					DeselectAllExcept(itemController);
				}
			};
		}

		private void GameResourceEventHandler(GameResourceEvent e)
		{
			if (!viewModel.SkipModeEnabled)
			{
				UpdateItemns();
			}
		}

		/// <summary>
		/// A click reported from anywhere except this sidebar closes the grind and details panels
		/// and clears every selection.
		/// </summary>
		private void UIClickEventHandler(UIClickEvent e)
		{
			if (e.view != questsSidebarView)
			{
				SetQuestSidebarGrindQuestItemActive(false);
				if (questSidebarDetailsItemCached != null)
				{
					SetDetailsItemCachedActive(false);
				}
				DeselectAllExcept(null);
			}
		}

		/// <summary>
		/// Skipped while a conversation is shown. ConversationActiveEventHandler sets visibility
		/// for that case.
		/// </summary>
		private void UpdateSidebars()
		{
			if (!viewModel.quests.ConversationShown)
			{
				CoroutineExecutor.StartCoroutine(DelayedUpdateSidebars());
			}
		}

		private void HandleSceneLoaded(SceneSwitchParams arg1, Action arg2)
		{
			DiabledDetailsViews();
		}

		private void NavigationEventHandler(NavigationEvent e)
		{
			DiabledDetailsViews();
		}

		/// <summary>
		/// Details panels and selections are cleared on both start and end. Start hides the sidebar
		/// at once; end re-shows it through the delayed activation path.
		/// </summary>
		private void ConversationActiveEventHandler(bool value, ConversationTypeEnum type)
		{
			DiabledDetailsViews();
			conversationActive = value;
			if (conversationActive)
			{
				ShowSidebar(!conversationActive);
			}
			else
			{
				UpdateSidebarActivation();
			}
		}

		private void DiabledDetailsViews()
		{
			SetQuestSidebarGrindQuestItemActive(false);
			if (questSidebarDetailsItemCached != null)
			{
				SetDetailsItemCachedActive(false);
			}
			DeselectAllExcept(null);
		}

		/// <summary>
		/// A quest reaching Collected plays the collected animation on its item and blocks further
		/// quest events for one second. Events arriving during that second are dropped, and the
		/// delayed CheckUpdateQuestList then reads the current state. Any other state change
		/// refreshes at once.
		/// </summary>
		private void QuestModelEventHandler(QuestModelEvent e)
		{
			if (checkingUpdateQuestsList)
			{
				return;
			}
			QuestModel quest = e.quest;
			if (quest.State == QuestStateEnum.Collected)
			{
				checkingUpdateQuestsList = true;
				Hollywood.Views.QuestsViews.Sidebar.Quests.QuestSidebarViewItem questSidebarViewItem = itemViews.Find((Hollywood.Views.QuestsViews.Sidebar.Quests.QuestSidebarViewItem x) => x.ViewModel.Quest == quest);
				if (questSidebarViewItem != null)
				{
					questSidebarViewItem.PlayCollectedAnimation();
				}
				CoroutineExecutor.StartCoroutine(CheckUpdateQuestListWithDelay());
			}
			else
			{
				CheckUpdateQuestList();
			}
		}

		private void OnShowUIView(IPopUpView view)
		{
			UpdateQuestSideBarParent();
			if (questSidebarDetailsItemCached != null)
			{
				SetDetailsItemCachedActive(false);
			}
			// A dress-up landing view hides the helper text and sets the flag that OnHideUIView
			// checks to bring it back.
			if (view is Hollywood.Views.DressUpViews.ILandingViewDressUp)
			{
				SetHelperTextSidebarActive(false);
				helperSidbarViewTemporarilyDisbaled = true;
			}
			DeselectAllExcept(null);
		}
		/// <summary>
		/// While the career jobs view is shown, the helper text is moved under the root UI canvas
		/// as the last sibling, which draws it above the other children. Otherwise it goes back to
		/// the game UI panel. Passing true to SetParent keeps its world position.
		/// </summary>
		private void UpdateQuestSideBarParent()
		{
			if (popupManager.IsShown<Hollywood.Views.CareerViews.CareerJobsView>())
			{
				if (currentHelperTextSidebar != null)
				{
					currentHelperTextSidebar.transform.SetParent(uiCanvas, true);
					currentHelperTextSidebar.transform.SetAsLastSibling();
				}
			}
			else if (currentHelperTextSidebar != null)
			{
				currentHelperTextSidebar.transform.SetParent(gameUIPanel, true);
				currentHelperTextSidebar.transform.SetAsLastSibling();
			}
		}

		/// <summary>
		/// Chooses the mode after one second from the active tutorial quest that is not
		/// playerFindLocation. Decoration mode with no such quest gives Hidden. Such a quest
		/// without hideHelperText and with no conversation gives HelperText. Anything else gives
		/// Quest. Example: a normal scene with a tutorial quest whose hideHelperText is true gives
		/// Quest.
		/// </summary>
		private IEnumerator DelayedUpdateSidebars()
		{
			yield return new WaitForSeconds(1f);
			if (this != null && questsModel != null)
			{
				IList<QuestModel> allActiveQuests = questUtils.GetAllActiveQuests();
				QuestModel questModel = allActiveQuests.Find((QuestModel x) => x.IsTutorial && !x.config.playerFindLocation);
				if (scenesManager.CurrentSceneMode == SceneMode.Decoration && questModel == null)
				{
					SidebarMode = SidebarMode.Hidden;
				}
				else if (questModel != null && !questModel.config.hideHelperText && !conversationActive)
				{
					SidebarMode = SidebarMode.HelperText;
				}
				else
				{
					SidebarMode = SidebarMode.Quest;
				}
			}
		}

		/// <summary>
		/// Applies a mode. The helper text sidebar is left alone while a dress-up landing view is
		/// shown, because OnHideUIView restores it later. A tutorial update is dispatched when the
		/// view's current active flag differs from the computed list visibility; for example, an
		/// active view set to Hidden dispatches.
		/// </summary>
		private SidebarMode SidebarMode
		{
			set
			{
				if (questsSidebarView != null)
				{
					TutorialHelperStates.TutorialHelperState helperTextState = viewModel.tutorialViewModel.HelperTextState;
					// questListVisible is whether the quest list should be visible: not Hidden, and either no
					// helper state exists or Quest mode was asked for. helperTextVisible shows helper texts
					// only when a helper state exists.
					bool questListVisible = value != SidebarMode.Hidden && (helperTextState == null || value == SidebarMode.Quest);
					bool helperTextVisible = helperTextState != null && value == SidebarMode.HelperText;
					bool active = questsSidebarView.Active;
					if (!popupManager.IsShown<Hollywood.Views.DressUpViews.ILandingViewDressUp>())
					{
						SetHelperTextSidebarActive(helperTextVisible);
					}
					UpdateLists();
					// Assigned before UpdateSidebarActivation, which reads it to choose between
					// hiding at once and the delayed show.
					HelperTextActive = helperTextVisible;
					UpdateSidebarActivation();
					if (active != questListVisible)
					{
						viewModel.DispatchOnUpdateTutorial();
					}
				}
			}
		}

		private void QuestModelChangedHandler(QuestModelEvent e)
		{
			if (!viewModel.SkipModeEnabled)
			{
				UpdateSidebars();
			}
		}

		private void OnSceneModeChangedHandler(SceneMode sceneMode)
		{
			UpdateSidebars();
		}

		/// <summary>
		/// Waits one second, then polls every 0.1 s until no popup is active. conversationActive is
		/// read only at the end, so a conversation that starts during the wait keeps the sidebar
		/// hidden.
		/// </summary>
		private IEnumerator ActivateSidebarWithDelay()
		{
			yield return new WaitForSeconds(1f);
			while (popupManager.PopupActive)
			{
				yield return new WaitForSeconds(0.1f);
			}
			ShowSidebar(!conversationActive);
		}

		private void UpdateItemns()
		{
			itemViews.ForEach(delegate(Hollywood.Views.QuestsViews.Sidebar.Quests.QuestSidebarViewItem item)
			{
				item.UpdateView();
			});
		}

		/// <summary>
		/// Returns early once the view has been destroyed. The quest panel is shown only when
		/// visible is requested, the scene is in Normal mode and no helper text is active.
		/// </summary>
		private void ShowSidebar(bool visible)
		{
			if (questsSidebarView.Destroyed)
			{
				return;
			}
			bool visibilityChanged = false;
			bool activeSelf = questsSidebarView.sidebarsPanel.gameObject.activeSelf;
			questsSidebarView.sidebarsPanel.gameObject.SetActive(visible && scenesManager.CurrentSceneMode == SceneMode.Normal && !HelperTextActive);
			// visibilityChanged records any visibility change (list or phone) and triggers one tutorial update
			// at the end.
			visibilityChanged = activeSelf != visible;
			// The phone is shown when visible is requested and grind quests are allowed. The grind
			// panel stays open only if it was already open, the phone is now active and the scene
			// is not in Decoration mode.
			if (phone != null)
			{
				activeSelf = phone.Active;
				phone.Active = visible && CanShowGrindQuestPhoneView;
				visibilityChanged = visibilityChanged || activeSelf != phone.Active;
				activeSelf = questSidebarGrindquestItemCached != null && questSidebarGrindquestItemCached.Active;
				bool grindQuestItemActive = visible && phone.Active && activeSelf && scenesManager.CurrentSceneMode != SceneMode.Decoration;
				SetQuestSidebarGrindQuestItemActive(grindQuestItemActive);
				// The conditional yields false for either value of grindQuestItemActive, so the
				// details panel is closed here and the quest items are deselected.
				SetDetailsItemCachedActive((!grindQuestItemActive) ? grindQuestItemActive : false);
			}
			if (visible)
			{
				UpdateItemns();
			}
			if (visibilityChanged)
			{
				viewModel.DispatchOnUpdateTutorial();
			}
		}

		/// <summary>
		/// Lifts the block set by QuestModelEventHandler and then refreshes the list.
		/// </summary>
		private IEnumerator CheckUpdateQuestListWithDelay()
		{
			yield return new WaitForSeconds(1f);
			checkingUpdateQuestsList = false;
			CheckUpdateQuestList();
		}

		/// <summary>
		/// Uninits and hides every current item and empties the list. The phone is hidden unless
		/// keepPhoneVisible is true. Each cached panel stays open only if it was open and the phone
		/// is active.
		/// </summary>
		private void ResetAllQuestViews(bool keepPhoneVisible)
		{
			int count = itemViews.Count;
			for (int i = 0; i < count; i++)
			{
				Hollywood.Views.QuestsViews.Sidebar.Quests.QuestSidebarViewItem questSidebarViewItem = itemViews[i];
				if (questSidebarViewItem != null && questSidebarViewItem.gameObject != null)
				{
					questSidebarViewItem.Uninit();
					questSidebarViewItem.Hide();
				}
			}
			itemViews.Clear();
			if (phone != null && !keepPhoneVisible)
			{
				phone.Active = false;
			}
			if (questSidebarDetailsItemCached != null)
			{
				bool active = questSidebarDetailsItemCached.Active;
				SetDetailsItemCachedActive(active && phone.Active);
			}
			if (questSidebarGrindquestItemCached != null)
			{
				bool active2 = questSidebarGrindquestItemCached.Active;
				SetQuestSidebarGrindQuestItemActive(active2 && phone.Active);
			}
		}

		/// <summary>
		/// stopUpdate is checked only before the wait. The destroyed-view check after the wait
		/// guards against the view going away during the 0.25 s.
		/// </summary>
		private IEnumerator UpdateQuestListWithDelay()
		{
			if (stopUpdate)
			{
				yield break;
			}
			yield return new WaitForSeconds(0.25f);
			if (this == null || questsSidebarView == null || questsSidebarView.transform == null)
			{
				yield break;
			}
			bool keepPhoneVisible = CanShowGrindQuestPhoneView;
			ResetAllQuestViews(keepPhoneVisible);
			// Open quests without hideSidebar, then only non-tutorial or playerFindLocation
			// quests, then at most five through Limit(5). Example: 8 open quests with one
			// hideSidebar and one tutorial quest lacking playerFindLocation leave 6 candidates,
			// and Limit(5) trims them to five.
			IList<QuestModel> quests = questUtils.GetAllOpenQuests();
			quests = quests.FindAll((QuestModel x) => !x.config.hideSidebar);
			IList<QuestModel> validQuests = quests.FindAll((QuestModel x) => !x.config.isTutorial || x.config.playerFindLocation);
			validQuests = validQuests.Limit(5);
			validQuests.ForEach(delegate(QuestModel quest)
			{
				Hollywood.Views.QuestsViews.Sidebar.Quests.QuestSidebarViewItem questItem = GetQuestItem();
				if (!viewModels.ContainsKey(quest))
				{
					questItem.ViewModel = new Hollywood.Views.QuestsViews.Sidebar.Quests.QuestSidebarItemViewModel(quest);
					viewModels.Add(quest, questItem.ViewModel);
				}
				else
				{
					Hollywood.Views.QuestsViews.Sidebar.Quests.QuestSidebarItemViewModel value = null;
					viewModels.TryGetValue(quest, out value);
					questItem.ViewModel = value;
				}
				questItem.UpdateView();
			});
			phone = GetGrindQuestItem();
			// Moved to the last child index, so the phone sits after the quest items in the panel.
			phone.transform.SetSiblingIndex(questsSidebarView.sidebarsPanel.childCount - 1);
			bool phoneVisible = phone.Active;
			phone.Active = keepPhoneVisible;
			phone.UpdateActivation();
			if (keepPhoneVisible != phoneVisible)
			{
				viewModel.DispatchOnUpdateTutorial();
			}
		}

		/// <summary>
		/// True when there is no tutorial quest, or the tutorial quest is a relationship quest
		/// tutorial, and at the same time either a grind quest is open or some grind quest config
		/// passes MakeQuestAvailableCommand.CanExecute. Each config checked builds and injects a
		/// new command.
		/// </summary>
		private bool CanShowGrindQuestPhoneView
		{
			get
			{
				QuestModel tutorialQuest = questUtils.GetTutorialQuest();
				bool hasOpenGrindQuest = questsModel.grindQuestModel.CurrentQuests.Contains((QuestModel x) => x.IsOpen);
				bool canMakeGrindQuestAvailable = questCollection.GrindQuests.Contains(delegate(QuestConfig x)
				{
					MakeQuestAvailableCommand command = new MakeQuestAvailableCommand(x, questsModel.grindQuestModel, false);
					command.Inject();
					return command.CanExecute;
				});
				bool tutorialAllowsPhone = tutorialQuest == null || (tutorialQuest != null && tutorialQuest.config.IsRelationshipQuestTutorial());
				return tutorialAllowsPhone && (canMakeGrindQuestAvailable || hasOpenGrindQuest);
			}
		}

		/// <summary>
		/// Reuses an inactive item from itemViews or creates one under the sidebar panel. onClick
		/// is subscribed only when the item is created, and the returned item is always marked
		/// active.
		/// </summary>
		private Hollywood.Views.QuestsViews.Sidebar.Quests.QuestSidebarViewItem GetQuestItem()
		{
			Hollywood.Views.QuestsViews.Sidebar.Quests.QuestSidebarViewItem questSidebarViewItem = itemViews.Find((Hollywood.Views.QuestsViews.Sidebar.Quests.QuestSidebarViewItem x) => !x.Active);
			if (questSidebarViewItem == null)
			{
				questSidebarViewItem = widgetManager.Show<Hollywood.Views.QuestsViews.Sidebar.Quests.QuestSidebarViewItem>(questsSidebarView.sidebarsPanel, false, false, false, false);
				questSidebarViewItem.onClick += OnQuestSelectedHandler;
				itemViews.Add(questSidebarViewItem);
			}
			questSidebarViewItem.Active = true;
			return questSidebarViewItem;
		}

		/// <summary>
		/// The current helper sidebar is deactivated first, so a switch from left to right leaves
		/// the old side hidden. GetHelperTextSidebar picks the side to show.
		/// </summary>
		private void SetHelperTextSidebarActive(bool value)
		{
			if (currentHelperTextSidebar != null)
			{
				currentHelperTextSidebar.Active = false;
			}
			if (value)
			{
				GetHelperTextSidebar().Active = true;
			}
		}

		/// <summary>
		/// The grind panel is created only when it is being shown, and hiding does nothing while it
		/// does not exist.
		/// </summary>
		private void SetQuestSidebarGrindQuestItemActive(bool value)
		{
			if (value)
			{
				GetQuestSidebarGrindQuestItem().Active = true;
			}
			else if (questSidebarGrindquestItemCached != null)
			{
				questSidebarGrindquestItemCached.Active = false;
			}
		}

		/// <summary>
		/// The OnDestroyed hook resets the cache, so the next call creates a fresh widget.
		/// </summary>
		private Hollywood.Views.QuestsViews.Sidebar.Quests.QuestSidebarDetailsItem GetItemDetailsItem()
		{
			if (questSidebarDetailsItemCached == null)
			{
				questSidebarDetailsItemCached = widgetManager.Show<Hollywood.Views.QuestsViews.Sidebar.Quests.QuestSidebarDetailsItem>(questsSidebarView.transform, false, false, false, false);
				questSidebarDetailsItemCached.OnDestroyed += OnItemDetailsDestroyed;
			}
			return questSidebarDetailsItemCached;
		}

		private Hollywood.Views.QuestsViews.Sidebar.Quests.QuestSidebarGrindQuestItem GetQuestSidebarGrindQuestItem()
		{
			if (questSidebarGrindquestItemCached == null)
			{
				questSidebarGrindquestItemCached = widgetManager.Show<Hollywood.Views.QuestsViews.Sidebar.Quests.QuestSidebarGrindQuestItem>(questsSidebarView.transform, false, false, false, false);
			}
			return questSidebarGrindquestItemCached;
		}

		/// <summary>
		/// Each side is created on demand and kept afterwards. The right side uses the
		/// HelperTextSidebarRight type. currentHelperTextSidebar follows HelperTextRight on every
		/// call.
		/// </summary>
		private Hollywood.Views.QuestsViews.Sidebar.HelperTexts.HelperTextSidebar GetHelperTextSidebar()
		{
			if (helperTextSidebarLeft == null && !viewModel.tutorialViewModel.HelperTextRight)
			{
				helperTextSidebarLeft = widgetManager.Show<Hollywood.Views.QuestsViews.Sidebar.HelperTexts.HelperTextSidebar>(gameUIPanel, false, true, false, false);
			}
			if (helperTextSidebarRight == null && viewModel.tutorialViewModel.HelperTextRight)
			{
				helperTextSidebarRight = widgetManager.Show<Hollywood.Views.QuestsViews.Sidebar.HelperTexts.HelperTextSidebarRight>(gameUIPanel, false, true, false, false);
			}
			currentHelperTextSidebar = ((!viewModel.tutorialViewModel.HelperTextRight) ? helperTextSidebarLeft : helperTextSidebarRight);
			return currentHelperTextSidebar;
		}

		/// <summary>
		/// Returns the existing phone or creates one. The caller stores the result in the phone
		/// field.
		/// </summary>
		private Hollywood.Views.QuestsViews.Sidebar.Quests.QuestSidebarViewPhoneItem GetGrindQuestItem()
		{
			Hollywood.Views.QuestsViews.Sidebar.Quests.QuestSidebarViewPhoneItem questSidebarViewPhoneItem = phone;
			if (questSidebarViewPhoneItem == null)
			{
				questSidebarViewPhoneItem = widgetManager.Show<Hollywood.Views.QuestsViews.Sidebar.Quests.QuestSidebarViewPhoneItem>(questsSidebarView.sidebarsPanel, false, false, false, false);
				questSidebarViewPhoneItem.onClick += OnPhoneClicked;
			}
			return questSidebarViewPhoneItem;
		}

		/// <summary>
		/// Clicking while the grind panel is open only closes it. Hitting the grind quest limit, or
		/// having another quest active, shows an OK popup and marks the phone unavailable.
		/// Otherwise the panel opens next to the phone.
		/// </summary>
		private void OnPhoneClicked(Hollywood.Views.QuestsViews.Sidebar.Quests.QuestSidebarViewPhoneItem phone)
		{
			if (questSidebarGrindquestItemCached != null && questSidebarGrindquestItemCached.Active)
			{
				questSidebarGrindquestItemCached.Active = false;
				return;
			}
			bool canStartNewGrindQuest = questUtils.CanStartNewGrindQuest();
			if (!canStartNewGrindQuest)
			{
				IOkPopUp okPopUp2 = popupManager.Show<IOkPopUp>(null, true);
				okPopUp2.SetData("grindquests.too_many_quests","grindquests.too_many_quests_desc", null, null, null, string.Empty);
				phone.SetAvailable(false);
				return;
			}
			if (viewModel.quests.ActiveQuest != null)
			{
				IOkPopUp okPopUp = popupManager.Show<IOkPopUp>(null, true);
				okPopUp.SetData("grindquests.can_not_start_other_quest_active", "grindquests.can_not_start_other_quest_active_desc", null, null, null, string.Empty);
				phone.SetAvailable(false);
				return;
			}
			phone.SetAvailable(true);
			DeselectAllExcept(null);
			if (questSidebarDetailsItemCached != null)
			{
				SetDetailsItemCachedActive(false);
			}
			SetQuestSidebarGrindQuestItemActive(true);
			RectTransform component = phone.GetComponent<RectTransform>();
			RectTransform component2 = questSidebarGrindquestItemCached.GetComponent<RectTransform>();
			// Forces a layout pass so the phone's offsets and the panel's frame are current before
			// they are read.
			Canvas.ForceUpdateCanvases();
			float x = component.offsetMax.x;
			Canvas componentInParent = questSidebarGrindquestItemCached.GetComponentInParent<Canvas>();
			Rect rect = componentInParent.GetComponent<RectTransform>().rect;
			// The panel's y is the phone's y, but never below minus the canvas height plus the
			// frame's y. Example: canvas height 1080, frame y 300 and phone y -900 give minY -780,
			// so y becomes -780.
			float minY = (0f - rect.height) + questSidebarGrindquestItemCached.FrameRect.y;
			component2.anchoredPosition = new Vector3(x, Math.Max(minY, component.transform.position.y));
			questSidebarGrindquestItemCached.referenceFrameRect = questSidebarGrindquestItemCached.FrameRect;
			questSidebarGrindquestItemCached.referencePos = component2.anchoredPosition;
			questSidebarGrindquestItemCached.arrowPosition = component.transform.position.y;
			questSidebarGrindquestItemCached.UpdateView();
			viewModel.DispatchOnUpdateTutorial();
			uiClickEvent.Dispatch();
		}

		/// <summary>
		/// Clicking a selected item again, so that it is now deselected, only closes the details
		/// panel. Otherwise selection becomes exclusive, the grind panel closes, the details panel
		/// is bound to this item and positioned one frame later, and a new quest is marked as
		/// viewed.
		/// </summary>
		private void OnQuestSelectedHandler(Hollywood.Views.QuestsViews.Sidebar.Quests.QuestSidebarViewItem viewItem)
		{
			if (!viewItem.Selected && questSidebarDetailsItemCached != null)
			{
				questSidebarDetailsItemCached.Active = viewItem.Selected;
				return;
			}
			DeselectAllExcept(viewItem);
			SetQuestSidebarGrindQuestItemActive(false);
			Hollywood.Views.QuestsViews.Sidebar.Quests.QuestSidebarDetailsItem itemDetailsItem = GetItemDetailsItem();
			itemDetailsItem.ViewModel = viewItem.ViewModel;
			itemDetailsItem.Active = viewItem.Selected;
			CoroutineExecutor.StartCoroutine(PointDetailsToItem(itemDetailsItem, viewItem.MyRectTransform.offsetMax));
			Hollywood.Views.QuestsViews.Sidebar.Quests.QuestSidebarItemViewModel viewModel = viewItem.ViewModel;
			if (viewModel.IsNewQuest(timeProvider))
			{
				viewModel.MarkQuestAsViewed();
			}
			uiClickEvent.Dispatch();
		}

		/// <summary>
		/// Compares with Equals against every quest item and every controller. Passing null
		/// deselects all of them.
		/// </summary>
		private void DeselectAllExcept(object viewItem)
		{
			itemViews.ForEach(delegate(Hollywood.Views.QuestsViews.Sidebar.Quests.QuestSidebarViewItem item)
			{
				if (!item.Equals(viewItem))
				{
					item.Selected = false;
				}
			});
			sidebarItemControllers.ForEach(delegate (ISidebarItemController item)
			{
				if (!item.Equals(viewItem))
				{
					item.Selected = false;
				}
			});
		}

		/// <summary>
		/// Drops the cache so GetItemDetailsItem creates a new widget, and clears selection on
		/// every quest item found under the sidebar panel.
		/// </summary>
		private void OnItemDetailsDestroyed(View destroyedView)
		{
			questSidebarDetailsItemCached = null;
			Hollywood.Views.QuestsViews.Sidebar.Quests.QuestSidebarViewItem[] componentsInChildren = questsSidebarView.sidebarsPanel.GetComponentsInChildren<Hollywood.Views.QuestsViews.Sidebar.Quests.QuestSidebarViewItem>();
			componentsInChildren.ForEach(delegate(Hollywood.Views.QuestsViews.Sidebar.Quests.QuestSidebarViewItem item)
			{
				item.Selected = false;
			});
		}

		/// <summary>
		/// Waits one frame so the layout is current before the sizes and offsets are read.
		/// </summary>
		private IEnumerator PointDetailsToItem(ISidebarDetailsItemView detailsItem, Vector2 offsetMax)
		{
			yield return null;
			if (detailsItem != null && questsSidebarView.sidebarsPanel != null)
			{
				RectTransform component = questsSidebarView.sidebarsPanel.GetComponent<RectTransform>();
				RectTransform myRectTransform = detailsItem.MyRectTransform;
				float panelHeight = component.sizeDelta.y;
				float y = detailsItem.FrameRect.y;
				float room = panelHeight - y;
				float x = offsetMax.x;
				// If the panel's height leaves room for the frame (room >= 0), the details are
				// shifted down by the item's top offset, capped at that room. If the frame is
				// taller than the panel, they are nudged up by a fixed 25. Example: panel 400,
				// frame 300, item offsetMax.y -150 gives offsetY = -100 and an arrow at -50.
				float offsetY = ((!(room < 0f)) ? (0f - Mathf.Min(Mathf.Abs(offsetMax.y), room)) : 25f);
				// The arrow is offset by the same shift applied to the panel, so it stays level
				// with the item.
				float arrowPosition = offsetMax.y - offsetY;
				detailsItem.ArrowPosition = arrowPosition;
				myRectTransform.anchoredPosition = new Vector3(x, offsetY + component.offsetMax.y);
			}
		}

		/// <summary>
		/// After a popup closes, and only when no conversation is shown, the helper text comes back
		/// if a dress-up view hid it. The panels and selection are then cleared, and any pending
		/// unlock animation is retried.
		/// </summary>
		private void OnHideUIView(IPopUpView obj)
		{
			UpdateQuestSideBarParent();
			if (!viewModel.quests.ConversationShown)
			{
				if (obj is Hollywood.Views.DressUpViews.ILandingViewDressUp && helperSidbarViewTemporarilyDisbaled)
				{
					SetHelperTextSidebarActive(true);
					helperSidbarViewTemporarilyDisbaled = false;
				}
				if (questSidebarDetailsItemCached != null)
				{
					SetDetailsItemCachedActive(false);
				}
				DeselectAllExcept(null);
				TryToPlayUnlockAnimation();
			}
		}

		/// <summary>
		/// Closing the details panel also deselects every quest item. Does nothing while no details
		/// widget exists.
		/// </summary>
		private void SetDetailsItemCachedActive(bool value)
		{
			if (questSidebarDetailsItemCached != null)
			{
				questSidebarDetailsItemCached.Active = value;
				if (!value)
				{
					foreach (Hollywood.Views.QuestsViews.Sidebar.Quests.QuestSidebarViewItem itemView in itemViews)
					{
						itemView.Selected = false;
					}
				}
			}
		}

		/// <summary>
		/// Starts on whichever quest First returns from the set. Duplicate starts for the same
		/// quest stop inside PlayUnlockAnimation.
		/// </summary>
		private void TryToPlayUnlockAnimation()
		{
			if (unlockedList.Count > 0)
			{
				CoroutineExecutor.StartCoroutine(PlayUnlockAnimation(unlockedList.First()));
			}
		}

		/// <summary>
		/// Polls every second until nothing blocks the animation. If the quest has an item in the
		/// list, the sidebar is shown and the animation plays 0.25 s later. If not, the quest is
		/// removed from the set, which triggers a list refresh.
		/// </summary>
		private IEnumerator PlayUnlockAnimation(QuestModel quest)
		{
			if (quest == unlockingQuest)
			{
				yield break;
			}
			unlockingQuest = quest;
			while (!CanShowUnlockAnimation())
			{
				yield return new WaitForSeconds(1f);
			}
			Hollywood.Views.QuestsViews.Sidebar.Quests.QuestSidebarViewItem itemView = itemViews.Find((Hollywood.Views.QuestsViews.Sidebar.Quests.QuestSidebarViewItem x) => x.ViewModel.Quest == quest);
			if (itemView != null)
			{
				ShowSidebar(true);
				yield return new WaitForSeconds(0.25f);
				itemView.PlayUnlockAnimation();
			}
			else
			{
				RemoveUnlockedFromList(quest);
			}
		}

		/// <summary>
		/// Blocked by an open popup, a shown conversation or decoration mode.
		/// </summary>
		private bool CanShowUnlockAnimation()
		{
			if (popupManager.PopupActive || popupManager.IsAnyPopupActive || viewModel.quests.ConversationShown || scenesManager.CurrentSceneMode == SceneMode.Decoration)
			{
				return false;
			}
			return true;
		}
	}
}
