/*
 * Drives the quest game loop as a chain of lifecycle states and reacts to quest and scene-object
 * events. Init subscribes the event listeners and the once-per-second tick, shows the quest bar
 * and starts a QuestGlobalUpdateState. Each second OnTick calls Update on the current state, and
 * when a state raises OnDone, OnDoneHandler tears it down and starts its NextState. StopUpdate and
 * Reset pause and restart the chain without touching the event listeners, while Uninit removes the
 * listeners and tick that Init added. Quest state changes prune quest views from the global view
 * model and record the current scene through a command.
 */
using Hollywood.Views.QuestsViews;
using FenbeVex;
using FenbeVex.Controller;
using FenbeVex.Controllers.Commands;
using FenbeVex.Core.UI;
using FenbeVex.DialogEngine;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.Events;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex.IoC.MCVS;
using FenbeVex.LocationSystem;
using FenbeVex.Patterns;
using FenbeVex.QuestEngine;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Managers;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.States;
using FenbeVex.QuestEngine.Tutorial;
using FenbeVex.QuestEngine.UI;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.UI;
using FenbeVex.UserSystem;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.Game.QuestEngine {
    public class QuestsStateManager : ISingleton, Injectable, IManager, IQuestsStateManager {
        [Inject]
        private ConversationManager conversationManager = null;

        [Inject]
        private EpisodesManager episodeManager = null;

        [Inject]
        private QuestsManagerTutorial tutorial = null;

        [Inject]
        private GlobalViewModel viewModel = null;

        [Inject]
        private ICommandExecutor commandExecutor = null;

        [Inject]
        private ITimeProvider timeProvider = null;

        [Inject]
        private IEventManager eventManager = null;

        [Inject]
        private ILogger logger = null;

        private IGameLifecycleState currentState;

        public IGameLifecycleState CurrentState => currentState;

        /// <summary>
        /// Swaps states in a fixed order. It first detaches the handler and calls Uninit on the
        /// finished state, so a later OnDone from that state no longer reaches here. It then
        /// attaches, injects and starts the new state. If NextState is null, the warning is logged
        /// and currentState keeps pointing at the finished state.
        /// </summary>
        private void OnDoneHandler() {
            if (currentState == null) {
                logger.LogWarning("Error in QuestsStateManager/OnDoneHandler: currentState is null", null);
                return;
            }

            currentState.OnDone -= OnDoneHandler;
            currentState.Uninit();
            var newState = currentState.NextState;

            if (newState == null) {
                logger.LogWarning("Error in QuestsStateManager/OnDoneHandler: newState is null", null);
                return;
            }

            currentState = newState;
            currentState.OnDone += OnDoneHandler;
            currentState.Inject();
            currentState.OnStart();
        }

        /// <summary>
        /// Subscribed to OnSecondUpdate, so the current state is updated once per second; the float
        /// argument is ignored.
        /// </summary>
        private void OnTick(float v) {
            if (currentState == null) {
                logger.LogWarning("Error in QuestsStateManager/OnTick: currentState is null", null);
                return;
            }

            currentState.Update();
        }

        public void Uninit() {
            if (currentState != null) {
                currentState.Uninit();
            }
            tutorial.Uninit();
            timeProvider.OnSecondUpdate -= OnTick;
            eventManager.RemoveListener<GameObjectEvent>(GameObjectEventHandler);
            eventManager.RemoveListener<QuestModelEvent>(QuestModelEventHandler);
        }

        /// <summary>
        /// The state is wired in the same order as in OnDoneHandler: OnDone is hooked before
        /// OnStart, so a state that finishes during OnStart still advances.
        /// </summary>
        public void Init(IQuestsModel questsModel, UserDataModel user) {
            eventManager.AddListener<GameObjectEvent>(GameObjectEventHandler);
            eventManager.AddListener<QuestModelEvent>(QuestModelEventHandler);
            IWidgetManager widgetManager = this.Resolve<IWidgetManager>();
            Transform parent = this.Resolve<GameUIPanelView>().transform;
            widgetManager.Show<QuestBarView>(parent, false, true, false);

            timeProvider.OnSecondUpdate += OnTick;
            currentState = new QuestGlobalUpdateState();
            currentState.OnDone += OnDoneHandler;
            currentState.Inject();
            currentState.OnStart();

            if (tutorial == null) {
                throw new System.Exception("Inject didin't work");
            }
        }

        /// <summary>
        /// Stops the state and the tick but leaves the event listeners attached; Reset is the
        /// counterpart.
        /// </summary>
        public void StopUpdate() {
            currentState.Uninit();

            conversationManager.ResetAndHide();

            timeProvider.OnSecondUpdate -= OnTick;
        }

        /// <summary>
        /// Starts a fresh QuestGlobalUpdateState rather than resuming the stopped one. Calls should
        /// pair with StopUpdate, because C# events keep duplicates and a second += without a -=
        /// makes OnTick run twice per second.
        /// </summary>
        public void Reset() {
            currentState = new QuestGlobalUpdateState();
            currentState.OnDone += OnDoneHandler;
            currentState.Inject();
            currentState.OnStart();
            timeProvider.OnSecondUpdate += OnTick;
        }

        /// <summary>
        /// A collected quest always loses its view. An accepted quest loses it only when its
        /// accepted location is set and differs from its available location, e.g. available in one
        /// location and accepted in another. Every event, whatever the state, ends by saving the
        /// current scene name.
        /// </summary>
        private void QuestModelEventHandler(QuestModelEvent e) {
            if (e.quest.State == QuestStateEnum.Collected) {
                if (viewModel.quests.questsView.ContainsKey(e.quest)) {
                    viewModel.quests.RemoveQuestView(e.quest);
                }
            } else if (e.quest.State == QuestStateEnum.Accepted) {
                LocationConfig acceptedLocation = e.quest.GetQuestStateLocation(QuestStateEnum.Accepted);
                LocationConfig availableLocation = e.quest.GetQuestStateLocation(QuestStateEnum.Available);
                if (acceptedLocation != null && acceptedLocation != availableLocation) {
                    if (viewModel.quests.questsView.ContainsKey(e.quest)) {
                        viewModel.quests.RemoveQuestView(e.quest);
                    }
                }
            }

            SaveLastQuestsLastScene();
        }

        /// <summary>
        /// Caches the scene components the view model needs when their objects report in; other
        /// types are ignored.
        /// </summary>
        private void GameObjectEventHandler(GameObjectEvent e) {
            if (e.type == typeof(QuestsObjectsView)) {
                viewModel.QuestsObjectsView = e.transform.GetComponent<QuestsObjectsView>();
            } else if (e.type == typeof(TaskPinsView)) {
                viewModel.TaskPinsView = e.transform.GetComponent<TaskPinsView>();
            }
        }

        private void SaveLastQuestsLastScene() {
            commandExecutor.Execute(new QuestSetLastSceneCommand(viewModel.CurrentSceneConfig.sceneName));
        }
    }
}
