/*
 * Runs the quest layer while the player is in a location and not in a dialog or event. On start it
 * refreshes every quest's state and subscribes to scene, popup, episode and event-manager
 * notifications. It also schedules one timed task per active quest, and Update runs that task when
 * the quest's timer ends. Most refresh paths end in ActivateQuestWithHighestPriority, which picks
 * the top quests for the current scene and runs CreateQuestsOnSceneRoutine to spawn their visuals
 * and decide whether to stay or hand off. A hand-off stores a successor in nextState and raises
 * OnDone, and Uninit must be called to drop every subscription OnStart made.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.FenbeVex.Game.QuestSystem.Utilities.Visual.Behaviours;
using Hollywood.Configs;
using Hollywood.Views.LocationSystem;
using Hollywood.Views.QuestsViews;
using FenbeVex.Common;
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.Controllers.Commands;
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.Core.Patterns.Tuples;
using FenbeVex.Core.UI;
using FenbeVex.CheckpointSystem;
using FenbeVex.DialogEngine;
using FenbeVex.DialogEngine.Scripts;
using FenbeVex.Enums;
using FenbeVex.Game;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.Characters;
using FenbeVex.Game.CommonUI;
using FenbeVex.Game.Events;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.Game.QuestSystem;
using FenbeVex.Game.QuestSystem.Managers;
using FenbeVex.Game.QuestSystem.Utilities;
using FenbeVex.Game.QuestSystem.Utilities.Visual;
using FenbeVex.Game.QuestSystem.Utilities.Visual.Behaviours;
using FenbeVex.Game.QuestSystem.Utilities.Visual.Models;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex.IoC.MCVS;
using FenbeVex.LocationSystem;
using FenbeVex.Localization;
using FenbeVex.Patterns;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Managers;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.UI;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.ResourcesEngine;
using FenbeVex.SceneSystem;
using FenbeVex.UI;
using FenbeVex.Utilities;
using FenbeVex.UserResourceEngine.Events;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.UserSystem;
using Newtonsoft.Json.Converters;
using UnityEngine;
using UnityEngine.UI;

namespace FenbeVex.QuestEngine.States
{
    /// <summary>
    /// Lifecycle state that stays current until a Switch* method stores a successor and raises
    /// OnDone. Most of those methods also set isDone, which lets the loops in RefreshQuests stop
    /// early once a successor has been chosen.
    /// </summary>
    public class QuestGlobalUpdateState : ISingleton, Injectable, IManager, IGameLifecycleState
    {
        #region Injections

        /// <summary>
        /// All dependencies come from the IoC container and none are assigned in this class, so
        /// OnStart and the handlers need injection to have happened first.
        /// </summary>
        [Inject] private IQuestCollectionConfig questsConfig;
        [Inject] private GameConfig gameConfig;
        [Inject] private IQuestsModel questsModel;
        [Inject] private IQuestUtilities questUtils;
        [Inject] private UserDataModel user;
        [Inject] private LocationModel locationModel;
        [Inject] private IQuestPriorityModel questPriorityModel;
        [Inject] private LocationConfigCollection locationConfig;
        [Inject] private GlobalViewModel viewModel;
        [Inject] private IGameResourceModel resModel;
        [Inject] private ICharacterCollectionConfig characters;
        [Inject] private IGameResourceCollection gameResources;
        [Inject] private DefaultCharacterManager defaultCharacterManager;
        [Inject] private IGameController gameController;
        [Inject] private ITimeProvider timeProvider;
        [Inject] private IEventManager eventManager;
        [Inject] private ILocalizationManager localization;
        [Inject] private IDressUpHelper dressUpHelper;
        [Inject] private IResourceUtils resUtils;
        [Inject] private ICheckpointModel checkpoints;
        [Inject] private ICommandExecutor commandExecutor;
        [Inject] private IWidgetManager widgetManager;
        [Inject] private PopUpManager popUpManager;
        [Inject] private IResourceManager resManager;
        [Inject] private ICharacterFactory characterFactory;
        [Inject] private UnityEngine.ILogger logger;
        [Inject] private ConversationManager conversationManager;
        [Inject] private IQuestVisualUtility questVisualUtility;
        [Inject] private IQuestVisualData questVisualData;
        [Inject] private DialogVisualUtility dialogVisualUtility;
        [Inject] private CharacterPositionUtility charcterPositionUtility;
        [Inject] private DialogPositionsUtility dialogPositionsUtility;
        [Inject] private EpisodesManager episodeManager;
        [Inject] private ShowQuestActiveWindowBehaviour showQuestActiveWindow;
        [Inject] private ICameraManager cameraManager;
        [Inject] private global::Hollywood.Configs.Config config;
        [Inject] private LocationSystemUtils locationUtils;
        [Inject] private IActivatioHelper activatioHelper;

        #endregion 

        /// <summary>
        /// Raised each time a successor state has been stored in nextState, so the owner can read
        /// NextState.
        /// </summary>
        public event Action OnDone;

        /// <summary>
        /// Snapshot of the active quests. GenerateTasks reads it, and it is rebuilt on start, on
        /// every scene load and on every priority activation.
        /// </summary>
        private IEnumerable<QuestModel> allActiveQuests;
        /// <summary>
        /// Callbacks keyed by absolute timestamp. Update passes the current time so tasks whose
        /// time has passed can run.
        /// </summary>
        private GameTaskQueue<GameTask> taskQueue = new GameTaskQueue<GameTask>();
        private IGameLifecycleState nextState;
        private bool isDone;
        /// <summary>
        /// Parents for spawned quest objects and task pins. They are read from the view model on
        /// start and replaced by GameObjectEvent, because the views can be null when OnStart runs.
        /// </summary>
        private Transform questsObjectsTranform;
        private Transform tasksPinsTransform;

        /// <summary>
        /// Order matters here. Quests are refreshed first, without tappables, so the captured
        /// active list already reflects expired timers. GenerateTasks needs that list, and the
        /// spawn transforms must be read before any quest is activated.
        /// </summary>
        public void OnStart() {
            charcterPositionUtility.Inject();
            dialogPositionsUtility.Inject();
            conversationManager.HandleSceneLoaded(viewModel.CurrentSceneConfig.SceneName);
            
           
            RefreshQuests(gameResources, commandExecutor, false);
            allActiveQuests = questsModel.GetAllActiveQuests(questUtils, timeProvider);

            viewModel.OnLocationSceneLoadedAndProcessed += HandleSceneLoaded;
            viewModel.OnAllDropsRemoved += OnAllDropsRemovedHandler;
            viewModel.quests.OnQuestInteractionRequested += OnQuestInteractionRequestedHandler;
            viewModel.gameSystemModel.OnEpisodeTransitionStatusChanged += OnEpisodeTransitionStatusChangedHandler;
            questsModel.StoryQuestModel.OnEpisodeChanged += OnEpisodeChangedHandler;
            questsModel.OnQuestLockedByResourceUnlocked += QuestLockedByResourceUnlockedHandler;
            popUpManager.OnAllPopupsRemoved += OnAllPopupsRemoved;
            viewModel.OnSlideInIsShowingChanged += OnAllPopupsRemoved;

            eventManager.AddListener<TimerEvent>(TimerEventHandler);
            eventManager.AddListener<GameObjectEvent>(GameObjectEventHandler);
            eventManager.AddListener<GameResourceEvent>(GameResourceEventHandler);
            eventManager.AddListener<QuestModelEvent>(QuestModelEventHandler);


             
            // Checks goal quests right away. The callback receives a quest and switches straight
            // to its Finished dialog.
            questsModel.CheckForGoalQuests(questUtils, resModel, resUtils, CheckForGoalQuestsCallbackHandler);

            var questsObjectsUI = viewModel.QuestsObjectsView;
            questsObjectsTranform = questsObjectsUI == null? null : questsObjectsUI.transform;
            var tasksPinsUI = viewModel.TaskPinsView;
            tasksPinsTransform = tasksPinsUI == null? null : tasksPinsUI.transform;

            GenerateTasks();

			// When the scene is already loaded, activation happens now instead of waiting for
			// OnLocationSceneLoadedAndProcessed, and the interaction-in-progress flag is cleared
			// before it.
			if (viewModel.IsSceneLoaded) {
		        viewModel.quests.SetQuestInteractionInProgress(false);
				ActivateQuestWithHighestPriority(true);
			}
		}
		
        /// <summary>
        /// A goal quest reported by CheckForGoalQuests skips arrival and goes to the Finished
        /// dialog without playing the finished conversation.
        /// </summary>
        private void CheckForGoalQuestsCallbackHandler(QuestModel quest)
        {
            SwitchToDialogState(quest, QuestDialogPlayingState.QuestDialogState.Finished,viewModel, false);
        }

        public bool IsDone { get { return isDone; } }

        public IGameLifecycleState NextState { get { return nextState; } }
        

        /// <summary>
        /// Removes each handler and listener that OnStart added, so an uninitialised state no
        /// longer reacts to scene, popup or quest events.
        /// </summary>
        public void Uninit() {
            viewModel.OnLocationSceneLoadedAndProcessed -= HandleSceneLoaded;
            viewModel.quests.OnQuestInteractionRequested -= OnQuestInteractionRequestedHandler;
            viewModel.OnAllDropsRemoved -= OnAllDropsRemovedHandler;
            viewModel.gameSystemModel.OnEpisodeTransitionStatusChanged -= OnEpisodeTransitionStatusChangedHandler;
            viewModel.OnSlideInIsShowingChanged -= OnAllPopupsRemoved;
            questsModel.StoryQuestModel.OnEpisodeChanged -= OnEpisodeChangedHandler;
            questsModel.OnQuestLockedByResourceUnlocked -= QuestLockedByResourceUnlockedHandler;
            popUpManager.OnAllPopupsRemoved -= OnAllPopupsRemoved;
            
            eventManager.RemoveListener<GameObjectEvent>(GameObjectEventHandler);
            eventManager.RemoveListener<GameResourceEvent>(GameResourceEventHandler);
            eventManager.RemoveListener<QuestModelEvent>(QuestModelEventHandler);
            eventManager.RemoveListener<TimerEvent>(TimerEventHandler);
        }

        /// <summary>
        /// Phone calls are tried only once the scene is fully loaded and processed, so a call is
        /// never started over a scene still being built.
        /// </summary>
        private void OnAllDropsRemovedHandler() {
            if (viewModel.IsSceneLoadedAndProcessed) {
                TryToActivatePhoneCalls();
            }
        }

        void OnAllPopupsRemoved()
        {
            if (viewModel.IsSceneLoadedAndProcessed)
            {
                TryToActivatePhoneCalls();
            }
        }

        /// <summary>
        /// The flag is the transition status, and phone calls are retried only when it becomes
        /// false, after an episode transition ends.
        /// </summary>
        private void OnEpisodeTransitionStatusChangedHandler(bool v)
        {
            if (!v)
            {
                TryToActivatePhoneCalls();
            }
        }

        /// <summary>
        /// Runs any queued task whose scheduled time is at or before the current timestamp, as
        /// decided by the task queue.
        /// </summary>
        public void Update() {
            taskQueue.TryToExecuteNearestTask(timeProvider.Timestamp);
        }

        /// <summary>
        /// Timer events refresh quests without fixing character poses. Episode changes use the
        /// default and do fix them.
        /// </summary>
        private void TimerEventHandler(TimerEvent e) {
            RefreshQuestsOnEvent(false);
        }

        private void OnEpisodeChangedHandler() {
            RefreshQuestsOnEvent();
        }

        /// <summary>
        /// The checkpoint key "QuestUnlocked_" plus the config name keeps the unlock popup to once
        /// per quest. The key is written only in OnHideComplete, so a popup that never finishes
        /// hiding shows again on the next unlock notice.
        /// </summary>
        private void QuestLockedByResourceUnlockedHandler(QuestModel quest) {
            if ( !checkpoints.HasCheckpoint("QuestUnlocked_" +quest.config.name)) {
                var popup = popUpManager.Show<IOkPopUp>(null, true, true, false, true);
                // The message is the translated unlock text, a line break, then the quest's
                // translated queue summary.
                popup.SetData(quest.config.title, "questlock.unlockmessage".Translate() + "\n" + quest.config.questQueueSummaryText.Translate());
                popup.BackButtonType = PopupBackButtonType.Close;
                popup.OnHideComplete += args => {
                    checkpoints.Update("QuestUnlocked_" + quest.config.name, 1);
                };
            }
        }

        /// <summary>
        /// A full refresh that includes tappable quests, followed by re-picking the
        /// highest-priority quests for the scene.
        /// </summary>
        private void RefreshQuestsOnEvent(bool fixCharacterPoses = true) {
            RefreshQuests(gameResources, commandExecutor, true);
            ActivateQuestWithHighestPriority(fixCharacterPoses);
        }

        /// <summary>
        /// A quest with conditions opens its Arrival dialog only when no required resource is
        /// missing. Otherwise a requirements popup describes the lock, and closing it clears the
        /// interaction flag and re-runs activation. A request with isPhone set never switches state
        /// in this handler, though the missing-resource popup can still appear for it.
        /// </summary>
        private void OnQuestInteractionRequestedHandler(QuestModel quest, bool isPhone) {
            if (quest.config.conditions.Count() >= 1) {
                var missingResources = resUtils.QuestConditionGameResourcesPlayerNeeded(quest,
                    QuestStateEnum.Available);
                if (missingResources.Length == 0) {
                    if (!isPhone) {
                        SwitchToDialogState(quest, QuestDialogPlayingState.QuestDialogState.Arrival, viewModel, false, isPhone);
                    }
                }
                else {
                    var lockedConditon = QuestSidebarUtils.GetResourceConditionLock(quest, resUtils, config.Characters,
                        localization, locationModel,locationUtils);
                    var message = QuestSidebarUtils.GetQuestLockedMessage(quest, lockedConditon, localization);
                    var newPopUp = popUpManager.Show<LocationUnlockRequirementsPopup>(null, true, true, false, true);
                    newPopUp.SetData(null, quest.config.title, lockedConditon.character, lockedConditon.levelText,
                        lockedConditon.icon,
                        message);
                    newPopUp.CloseClickAction = () => {
                        viewModel.quests.SetQuestInteractionInProgress(false);
                        ActivateQuestWithHighestPriority();
                    };
                }
            }
            else if (!isPhone) {
                SwitchToDialogState(quest, QuestDialogPlayingState.QuestDialogState.Arrival, viewModel, false, isPhone);
            }
        }

        /// <summary>
        /// Keeps the spawn parents current when the quest-objects or task-pins view announces its
        /// transform.
        /// </summary>
        private void GameObjectEventHandler(GameObjectEvent e) {
            if (e.type == typeof (QuestsObjectsView)) {
                questsObjectsTranform = e.transform;
            }
            else if (e.type == typeof (TaskPinsView)) {
                tasksPinsTransform = e.transform;
            }
        }

        /// <summary>
        /// Adds one task per active quest with time left, scheduled at now plus SecondsLeft. For
        /// example, at timestamp 1000 with 90 seconds left the quest is rechecked at 1090. Quests
        /// with zero or negative time left get no task.
        /// </summary>
        void GenerateTasks() {
            var active = allActiveQuests.FindAll(x => x.SecondsLeft(timeProvider) > 0);
            foreach (var quest in active) {
                taskQueue.AddTask(new GameTask() {
                    OnDone = () => { RefreshQuest(quest); },
                    ScheduledTime = timeProvider.Timestamp + quest.SecondsLeft(timeProvider)
                });
            }
        }

        /// <summary>
        /// Handles timers that have run out. An Active quest whose event timer is over is finished,
        /// and if the location for its new state is the current location, its Finished dialog is
        /// started through a delayed coroutine. A Failed quest whose failed timer is over is
        /// accepted again. Only quests with a quest event also get the failure cleanup in
        /// HandleQuestFailed.
        /// </summary>
        void RefreshQuest(QuestModel quest) {
            if (quest.State == QuestStateEnum.Active && quest.IsEventTimerOver(timeProvider)) {
                quest.Finish();
                LocationConfig curLocation = locationConfig.GetLocationConfig(locationModel.CurrentLocationId);
                LocationConfig dest = quest.config.GetQuestStateLocation(quest.State);
                if (curLocation == dest) {
                    CoroutineExecutor.StartCoroutine(SwitchToDialogStateAfterCharacterInstantiation(quest));
                }
            }
            else if (quest.State == QuestStateEnum.Failed && quest.IsFailedTimerOver(timeProvider)) {
				if (quest.config.hasQuestEvent()) {
					quest.Accept();
					HandleQuestFailed(quest, viewModel, commandExecutor, gameController);
				} else {
					quest.Accept();
				}
            }
        }

        /// <summary>
        /// Waits one second before switching. The finished conversation is requested only when the
        /// quest returns an end-event conversation for the current checkpoints and resources.
        /// </summary>
        IEnumerator SwitchToDialogStateAfterCharacterInstantiation(QuestModel quest) {
            yield return new WaitForSeconds(1);
            bool playFinishedConversation = quest.GetEndEventConversation(checkpoints, resUtils, gameConfig) != null;
            SwitchToDialogState(quest, QuestDialogPlayingState.QuestDialogState.Finished, viewModel, playFinishedConversation);
        }

        /// <summary>
        /// Fades every cached character that is active in the hierarchy and is neither the player
        /// nor an object. Null entries are skipped.
        /// </summary>
        private void HideAllCharactersExceptPlayerAndObjects()
        {
            IList<KeyValuePair<CharacterConfig, GameObject>> characters =
                viewModel.quests.cachedCharacters.FindAllCharacters(
                    x => true);

            foreach (KeyValuePair<CharacterConfig, GameObject> c in characters)
            {
                if (c.Value != null && c.Value.gameObject.activeInHierarchy && !c.Key.isPlayer && !c.Key.isObject)
                {
                    dialogVisualUtility.FadeCharacter(c.Value, false, 1);
                }
            }
        }

        /// <summary>
        /// Marks the quest as auto-start-disabled; GetQuestToProcess and SetCameraPosition read
        /// this flag, and CreateQuestsOnSceneRoutine clears it. Quest characters are then hidden.
        /// If the arrival conversation has a transition and the scene for the quest's current state
        /// is not loaded, that scene is loaded through the accepted-state door. The quest's view is
        /// removed last.
        /// </summary>
        void HandleQuestFailed(QuestModel quest, GlobalViewModel viewModel, ICommandExecutor commandExecutor,
            IGameController gameController) {
            viewModel.quests.QuestAutoStartDisabled = quest;

			// *** hide all quest characters ***
			HideAllCharactersExceptPlayerAndObjects();

			// Runs after Accept in RefreshQuest, so the state used below to find the next scene is
			// the accepted one.
			var conversation = quest.GetArrivalConversation();
			if (conversation != null) {
				bool hasTransition = conversation.ConversationHasTransition();
				if (hasTransition) {
					var curLoadedScene = viewModel.CurrentSceneConfig;
					var nextScene = quest.GetQuestStateLocation(quest.State);
					if (curLoadedScene != nextScene) {
						var door = quest.config.GetDoorAtAccepted(nextScene);
						new RequestLoadSceneBehaviour(nextScene.SceneName, null, door).Inject().Execute();
					}
				}
			}

			viewModel.quests.questsView.Remove(quest);
        }

		private void ShowQuestActiveWindow(QuestModel quest) {
			showQuestActiveWindow.ShowQuestActiveWindow(quest, ActivateQuestCallbackHandler);
		}

		/// <summary>
		/// Called when the active-quest window closes. With an active quest the state switches to
		/// event playing. Without one, the poker scene is reloaded if the player is in it, and
		/// otherwise dialog positions are only refixed.
		/// </summary>
		void ActivateQuestCallbackHandler()
		{
			if (this.viewModel.quests.ActiveQuest != null) {
				SwitchToEventState();
			} else {
                if(viewModel.PokerScene)
                {
                    new RequestLoadSceneBehaviour(SceneName.PokerScene.ToString(), null).Inject().Execute();
                }
                else
                {
                    dialogPositionsUtility.FixDialogPositions();
                }
			}
		}

		/// <summary>
		/// The order is: story availability, then the current story quest, then each grind quest,
		/// then repeatable availability, then every quest. Tappable availability is updated only
		/// when updateTappables is set. Both loops stop as soon as IsDone is set, so no more quests
		/// are touched once a successor state exists.
		/// </summary>
		void RefreshQuests(IGameResourceCollection gameResources, ICommandExecutor commandExecutor, bool updateTappables) {
            commandExecutor.Execute(new UpdateQuestAvailabilityCommand(QuestTypeEnum.Story));
            {
                QuestModel quest = questUtils.CurrentStoryQuestModel;
                if (quest != null)
                {
                    RefreshQuest(quest);
                }
            }

            var grindQuests = questsModel.grindQuestModel.CurrentQuests;
            foreach (var model in grindQuests)
            {
                if (IsDone)
                {
                    break;
                }
                RefreshQuest(model);
            }

            commandExecutor.Execute(new UpdateQuestAvailabilityCommand(QuestTypeEnum.Repeatable));
			foreach (QuestModel quest in questsModel.AllQuests) {
			    if (IsDone) {
			        break;
			    }
				RefreshQuest(quest);
			}

            if (updateTappables) {
                commandExecutor.Execute(new UpdateQuestAvailabilityCommand(QuestTypeEnum.Tappable));
            }
		}

	    /// <summary>
	    /// The camera start position is overridden only while a failed quest holds auto-start
	    /// disabled and the switch parameters carry a cameraX value.
	    /// </summary>
	    void SetCameraPosition(GlobalViewModel viewModel, DefaultCharacterManager defaultCharacterManager, SceneSwitchParams e) {
	        if (viewModel.quests.QuestAutoStartDisabled != null) {
	            if (e.cameraX != null) {
	                cameraManager.UpdateCameraStartViewPosition(e.cameraX.Value);
	            }
	        }
	    }

		/// <summary>
		/// Runs after a location scene is loaded and processed. It sets the camera, adds the
		/// default character, does a full refresh, cleans up cached characters and clears the quest
		/// view map so visuals are rebuilt for this scene. Tappable quests may be added only when
		/// no conversation is showing. The callback is handed to the default character manager
		/// last.
		/// </summary>
		void HandleSceneLoaded(SceneSwitchParams para, Action cb) {
		    SetCameraPosition(viewModel, defaultCharacterManager, para);
            defaultCharacterManager.AddDefaultCharacter();

			RefreshQuests(gameResources, commandExecutor, true);
		    allActiveQuests = questsModel.GetAllActiveQuests(questUtils, timeProvider);
            viewModel.quests.cachedCharacters.RunCleanup();
			viewModel.quests.questsView.Clear();
			
			bool canAddTappableQuests = !viewModel.quests.ConversationShown;
			ActivateQuestWithHighestPriority(true, canAddTappableQuests, para.fromTransition);
			
			defaultCharacterManager.HandleSceneLoaded(para, cb);
		}

        /// <summary>
        /// Picks the top-priority quests for the current location's scene. Tappables are removed
        /// unless they are allowed and the only candidate. Both sort comparators return negative
        /// when x should come first.
        /// </summary>
        void ActivateQuestWithHighestPriority(bool fixCharacterPoses = true, bool canAddTappableQuests = false, bool fromTransition = false) {
		    allActiveQuests = questsModel.GetAllActiveQuests(questUtils, timeProvider).ToList();
			LocationConfig curLocation = locationConfig.GetLocationConfig(locationModel.CurrentLocationId);
			IList<QuestModel> quests = questPriorityModel.GetQuestWithHighestPriority(curLocation.SceneName);
			if (quests.Count > 0) {
				if (!canAddTappableQuests || quests.Count > 1) {
					quests = quests.FindAll(x => x.config.type != QuestTypeEnum.Tappable).ToList();
				}
				quests.Sort((x, y) => {
					// Repeatable is mapped to int.MaxValue so it sorts after every other type. For
					// example, a type value of 1 against Repeatable gives 1 - int.MaxValue, which
					// is negative, so the other quest comes first.
					int xType = x.config.type == QuestTypeEnum.Repeatable ? int.MaxValue : (int)x.config.type;
					int yType = y.config.type == QuestTypeEnum.Repeatable ? int.MaxValue : (int)y.config.type;
					return xType - yType;
				});
				// Then orders by State with the higher enum value first.
				quests.Sort((x, y) => y.State.CompareTo(x.State));
				CoroutineExecutor.StartCoroutine(CreateQuestsOnSceneRoutine(quests, fixCharacterPoses));
			} else {
				viewModel.quests.ActiveQuest = null;
			    if (!fromTransition) {
			        SaveLastQuestsLastScene();
			    }
				viewModel.quests.TransitionWindowVisible = false;
				viewModel.DispatchOnUpdateTutorial();
				TryToActivatePhoneCalls();
				ShowWaitTimer();
				if (viewModel.quests.QuestAutoStartDisabled == null && !canAddTappableQuests) {
				    if(viewModel.PokerScene) {
				        new RequestLoadSceneBehaviour("WisteriaLaneNorth").Inject().Execute();
				    }
				    else {
				        var autoBuyQuests = questsModel.GetAllAcceptedQuests().FindAll(x => x.config.goalType == QuestGoalType.FurnitureItemPurchase);
				        if (autoBuyQuests.First() != null)
				        {
				            var quest = autoBuyQuests.First();
				                SwitchToBuyFurnitureState(quest);
				        }
				    }

				}
			}
		}

        /// <summary>
        /// Hands off to the furniture purchase flow for the given quest.
        /// </summary>
        private void SwitchToBuyFurnitureState(QuestModel quest)
        {
            nextState = new QuestBuyFurnitureState(quest, viewModel);
            isDone = true;
            OnDone.Dispatch();
        }

        /// <summary>
        /// Processes quests in the sorted order. An Active quest whose active-state location is not
        /// the current scene is skipped entirely. Every other quest first preloads its characters'
        /// bundles, then spawns its scene objects. An Active quest with a completed event is
        /// finished; otherwise it becomes ActiveQuest, so the last such quest wins. The routine
        /// then decides the next state.
        /// </summary>
        IEnumerator CreateQuestsOnSceneRoutine(IEnumerable<QuestModel> quests, bool fixCharacterPoses = true) {
			bool switchedToAnotherState = false;
			bool tutorialQuestPresent = false;
			var curLocation = viewModel.CurrentSceneConfig;
			
			foreach (var quest in quests)
            {
                if (quest.State == QuestStateEnum.Active)
                {
                    LocationConfig loc = quest.GetQuestStateLocation(QuestStateEnum.Active);
                    if (loc != curLocation)
                    {
						continue;
					}
				}
				var requiredCharacters = quest.GetRequiredCharacters();
				var bundleNames = requiredCharacters.Select(x => x.GetCharacterBundleName(resManager));
				var loadRequredCharacters = resManager.PreloadBundles(bundleNames);                                            
				var loadCharacters = CoroutineExecutor.StartCoroutine(loadRequredCharacters);
				// Waits for the bundle preload to finish, so spawned characters have their assets
				// loaded.
				yield return loadCharacters.coroutine;

			    QuestSceneObjects[] currentQuestSceneObjects = quest.GetQuestSceneObjects(true, viewModel.CurrentSceneConfig.SceneName);
			    // Spawns only quests that have scene objects for this scene and no view yet, so
			    // running activation again does not duplicate visuals.
			    if (currentQuestSceneObjects != null && currentQuestSceneObjects.Length > 0 &&
			        !viewModel.quests.questsView.ContainsKey(quest)) {

			        var curLocationConfig = locationConfig.GetLocationConfig(locationModel.CurrentLocationId);
			        var locationTransitionConfig = conversationManager.locationTransition;
			        ObjectsToBeSpawnedModel objectsModel = questVisualData.PrepareSceneObjects(quest, characters, curLocationConfig, locationTransitionConfig, true, gameConfig, logger, questUtils);
			        var questVisualModel = questVisualUtility.SpawnObjects(objectsModel, questsObjectsTranform, tasksPinsTransform);
                    viewModel.quests.AddQuestView(quest, questVisualModel);
				}
				
				if (quest.State == QuestStateEnum.Active)
                {
					if (quest.IsQuestEventCompleted) {
						quest.Finish();
					}
					else {
						viewModel.quests.ActiveQuest = quest;
					}
				}
				tutorialQuestPresent = tutorialQuestPresent || quest.config.isTutorial;
			}

			// with several quests on the scene keep only the characters of the quest needing the fewest
            if (viewModel.quests.questsView.Count() > 1)
            {
                // Min returns the view itself, namely the one whose quest requires the fewest
                // characters, rather than the count.
                QuestVisualModel QuestSceneProperties = viewModel.quests.questsView.Values.Min(x => x.quest.GetRequiredCharacters().Count());
                new HideAllCharactersExceptForThisQuestBehaviour(QuestSceneProperties.quest, 0f).Inject().Execute();
            }
			// hide characters if there is an active quest
			var allActiveQuests = quests.FindAll(x => x.State == QuestStateEnum.Active).ToList();
			if (allActiveQuests.Count == 0) {
				viewModel.quests.ActiveQuest = null;
			}
			else {
				// Among the active quests, the first one located in the current scene keeps its
				// characters.
				QuestModel quest = allActiveQuests.Find(x => {
				    LocationConfig loc = x.GetQuestStateLocation(QuestStateEnum.Active);
				    return loc == curLocation;
                });
				if (quest != null) {
					new HideAllCharactersExceptForThisQuestBehaviour(quest).Inject().Execute();
				}
			}

			viewModel.quests.TransitionWindowVisible = false;

			if (tutorialQuestPresent) {
				viewModel.DispatchOnUpdateTutorial();
			}

			// if there is no active quests we go to dialog states
			if (viewModel.quests.ActiveQuest == null)
			{
				// Auto-start is allowed only when no failed quest holds it disabled. A returned
				// state of None means there is nothing to play, so dialog buttons and phone calls
				// are offered instead.
				MZTuple<QuestDialogPlayingState.QuestDialogState,QuestModel> dialogStateAndQuest = questPriorityModel.GetQuestToProcess(
					quests, viewModel.CurrentSceneConfig.SceneName, viewModel.quests.QuestAutoStartDisabled == null);
				if (dialogStateAndQuest.v1 != QuestDialogPlayingState.QuestDialogState.None) {
					HideDialogButtons();
					// if quest is Finished we don't need to play arrival conversation
					var quest = dialogStateAndQuest.v2;
					switchedToAnotherState = true;
					// A Finished quest plays its finished conversation, and autoStart is passed as
					// true.
					SwitchToDialogState(quest, dialogStateAndQuest.v1, viewModel, quest.State == QuestStateEnum.Finished, false, true);
				} else {
					ShowAllDialogButtons();
					TryToActivatePhoneCalls();
				}
			} else {
				switchedToAnotherState = true;
				SwitchToEventState();
			}
			
			// Positions are fixed only when this state stays current.
			if (!switchedToAnotherState)
			{
				dialogPositionsUtility.FixDialogPositions();
				charcterPositionUtility.FixCharacterPositions();
			}

			// The routine keeps running after a hand-off. After one second it clears the
			// failed-quest hold and the new-location flag, so both last for just one activation
			// pass.
			yield return new WaitForSeconds(1);
			viewModel.quests.QuestAutoStartDisabled = null;
			viewModel.NewLocationLoaded = false;
			ShowWaitTimer();
            viewModel.DispatchOnUpdateTutorial();
		}

		/// <summary>
		/// Adds at most one wait-timer button per call. If no timer view exists, the loop creates a
		/// button under the default character's TimerPos child for the first accepted quest with a
		/// wait timer in this scene, then breaks. If a timer view already exists, only its position
		/// is refixed. Nothing is created when the default character's object is null.
		/// </summary>
		void ShowWaitTimer() {
			var questTimerView = GameObject.FindObjectOfType<DialogButtonWithTimerView>();
			if (questTimerView == null) {
				var allQuests = questsModel.GetAllAcceptedQuestsWithWaitTimer(questUtils, timeProvider, viewModel.CurrentSceneConfig.SceneName).ToList();

				GameObject defCharacter = this.defaultCharacterManager.DefaultCharacterView.gameObject;

				if (defCharacter == null)
				    return;

				Transform defCharacterTransform = defCharacter.transform;
	            Transform TimerPos = defCharacterTransform.Find("TimerPos");
	            
	            foreach (var questWithWaitTimer in allQuests) {
	                IDialogButtonWithTimerView dialogButtonWithTimerView = resManager.LoadAndInstantiate<IDialogButtonWithTimerView>(TimerPos);
	                dialogButtonWithTimerView.MyQuest = questWithWaitTimer;
	                dialogButtonWithTimerView.Inject();
	                dialogButtonWithTimerView.Init();
	                dialogButtonWithTimerView.TimeLeft = questWithWaitTimer.GetWaitTimeLeft(timeProvider);
	                // The skip popup may shorten the wait. The button hides only if no wait time
	                // is left when the popup closes.
	                dialogButtonWithTimerView.OnButtonClick += delegate {
	                    
	                    var popup = popUpManager.Show<QuestTimerSkipPopup>(null, true, false, false, true);
	                    popup.SetData(questWithWaitTimer);
	                    popup.OnHidden += ()=> {
	                        if (questWithWaitTimer.GetWaitTimeLeft(timeProvider) == 0) {
	                            dialogButtonWithTimerView.Hide();
	                        }
	                    };
	                };
	                // When the accepted-state scene objects include the player character, the
	                // button keeps its y and z but takes the player's configured x. It is moved
	                // under TimerPos's grandparent before being positioned.
	                QuestSceneObjects sceneObjects = questWithWaitTimer.config.GetQuestAcceptedSceneObjects();
	                if (sceneObjects != null) {
	                    QuestCharacter playerCharacter =
	                        sceneObjects.questCharacters.Find(x => x.character.isPlayer);
	                    if (playerCharacter != null) {
	                        var pos = dialogButtonWithTimerView.GetPosition();
	                        var newPosition = new Vector3(playerCharacter.characterPosX, pos.y, pos.z);
	                        dialogButtonWithTimerView.transform.SetParent(TimerPos.parent.parent);
	                        dialogButtonWithTimerView.SetPosition(newPosition);
	                    }
	                }

	                dialogButtonWithTimerView.FixPosition();
	                break;
	            }
			}
			else {
		        // Any exception from refixing the existing timer view is caught and ignored.
		        try{
		            questTimerView.FixPosition();
		        }catch{}
			}
			
		}

         
        /// <summary>
        /// Raises OnDone with the event-playing state for the current ActiveQuest and leaves isDone
        /// unchanged.
        /// </summary>
        void SwitchToEventState() {
            nextState = new QuestEventPlayingState(viewModel.quests.ActiveQuest);
            OnDone.Dispatch();
        }

        /// <summary>
        /// Hides dialog buttons, then hands off to the dialog state with the given flags passed
        /// unchanged.
        /// </summary>
        void SwitchToDialogState(QuestModel quest, QuestDialogPlayingState.QuestDialogState dialogState, GlobalViewModel viewModel, bool playFinishedConversation = false, bool fromPhone = false, bool autoStart = false) {
            HideDialogButtons();
            nextState = new QuestDialogPlayingState(quest,dialogState, viewModel, playFinishedConversation, fromPhone, autoStart);
            isDone = true;
            OnDone.Dispatch();
        }
        void SwitchToClickUIState(QuestModel quest) {
            nextState = new QuestClickUIState(quest);
            isDone = true;
            OnDone.Dispatch();
        }

        /// <summary>
        /// A button is shown and activated only for an Available or Accepted quest with scene
        /// objects for that same state in the current scene, and never while a conversation is
        /// showing. Missing or destroyed buttons are skipped. Afterwards the activation helper is
        /// made visible and the camera may move to a dialog button.
        /// </summary>
        void ShowAllDialogButtons() {
            viewModel.quests.questsView.ForEach(x=> {
                bool showAndActivate;
                if (x.Key.State == QuestStateEnum.Available || x.Key.State == QuestStateEnum.Accepted) {
                    var QuestSceneProperties = x.Key.config.GetQuestSceneObjects();
                    showAndActivate = QuestSceneProperties.Contains(sceneObject => {
                            bool equalStateValue = sceneObject.state == x.Key.State;
                            bool equalSceneName = sceneObject.location.sceneName == viewModel.CurrentSceneConfig.SceneName;
                            return equalStateValue && equalSceneName;
                    });
                }
                else {
                    showAndActivate = false;
                }
                showAndActivate = showAndActivate && !viewModel.quests.ConversationShown;
				if (x.Value != null && x.Value.dialogButton != null && !x.Value.dialogButton.IsDestroyed) {
                	x.Value.dialogButton.SetVisible(showAndActivate);
                	x.Value.dialogButton.Activate = showAndActivate;
				}
            });
            
            activatioHelper.SetVisible(true);
            MoveCameraToDialogButton();
        }

        /// <summary>
        /// Any game resource change rechecks goal quests, and a met goal switches to the Finished
        /// dialog.
        /// </summary>
        private void GameResourceEventHandler(GameResourceEvent e) {
            questsModel.CheckForGoalQuests(questUtils, resModel, resUtils, CheckForGoalQuestsCallbackHandler);
        }

        /// <summary>
        /// Phone calls are retried on every quest model event. A Collected quest also rechecks goal
        /// quests, with no callback so there is no state switch, and notifies the episode manager.
        /// </summary>
        private void QuestModelEventHandler(QuestModelEvent e) {
            TryToActivatePhoneCalls();
            QuestModel quest = e.quest;
            
            if (quest.State == QuestStateEnum.Collected) {
                questsModel.CheckForGoalQuests(questUtils,resModel,resUtils);
                
                episodeManager.HandleQuestCollected(quest);
            }
        }

        /// <summary>
        /// Only when the phone can be shown: among the active quests with phone call-to-actions in
        /// this scene, a story quest is preferred, and otherwise the last one found is used. The
        /// quest switches to its Arrival dialog from the phone only when the call-to-action for its
        /// current dialog index is a phone conversation. When the phone cannot be shown, dialog
        /// buttons are shown instead.
        /// </summary>
        public void TryToActivatePhoneCalls() {
            if (viewModel.CanShowPhone) {
                var active = questsModel.GetAllActiveQuests(questUtils, timeProvider).ToArray();
                var available = questsModel.AllQuestsWithCallToActionsSetToPhone(active, viewModel.CurrentSceneConfig.SceneName).ToList();
                var story = available.FindAll(x => x.config.type == QuestTypeEnum.Story);
                var quest = story.First() ?? available.Last();
                if (quest != null) {
                    var conversation = quest.config.GetConversations()[quest.vo.dialogIndex].callToAction;
                    if (conversation.type == ConversationTypeEnum.Phone) {
                        HideDialogButtons();
                        SwitchToDialogState(quest, QuestDialogPlayingState.QuestDialogState.Arrival, viewModel, false, true);
                    }
                }
            }
            else {
                ShowAllDialogButtons();
            }
        }

        /// <summary>
        /// Deactivates the GameObject of every dialog button that exists and is not destroyed.
        /// </summary>
        void HideDialogButtons() {
            viewModel.quests.questsView.ForEach(x => {
                if (x.Value != null && x.Value.dialogButton != null && !x.Value.dialogButton.IsDestroyed) {
                    x.Value.dialogButton.gameObject.SetActive(false);
                }
            });
        }
		
		/// <summary>
		/// Records the current location's scene name as the quests' last scene through a command.
		/// </summary>
		void SaveLastQuestsLastScene() {
			LocationConfig lastLocation = locationConfig.GetLocationConfig(locationModel.CurrentLocationId);
			commandExecutor.Execute(new QuestSetLastSceneCommand(lastLocation.SceneName));
		}

        /// <summary>
        /// Indoors only, the camera tweens to the story quest's dialog button, or to a grind
        /// quest's button when there is no story quest. Outdoor scenes leave the camera as it is.
        /// </summary>
        void MoveCameraToDialogButton()
        {
            if (!viewModel.currentSceneConfig.outdoor)
            {
                var storyQuest = viewModel.quests.questsView.Keys.Find(x => x.IsStory());

                if (storyQuest != null)
                {
                    cameraManager.TweenCameraTo(viewModel.quests.questsView[storyQuest].dialogButton.transform.position,
                        true);
                }
                else
                {
                    var grindQuest = viewModel.quests.questsView.Keys.Find(x => x.IsGrind());
                    if (grindQuest != null)
                    {
                        cameraManager.TweenCameraTo(
                            viewModel.quests.questsView[grindQuest].dialogButton.transform.position, true);
                    }
                }
            }
        }
    }
}
