/*
 * Wraps the scene-side task pin. It owns a TaskPinButtonView on the same GameObject and forwards
 * data and state to it. Init injects and initializes that view and starts the pin hidden. The
 * first SetData stores the name, click amount, direction, discovery item and pin type, and the
 * second SetData subscribes to the quest's task completion and hands everything to the button
 * view, so they must be called in that order. A click opens the pin toward its direction, and each
 * state change is broadcast through OnStateSwitched.
 */
using System;
using FenbeVex.Game.Events;
using FenbeVex.Game.QuestSystem;
using FenbeVex.IoC;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.UI;
using FenbeVex.SceneSystem;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.QuestsViews
{
    public class TaskPinView : NormalSceneObjects, IMonoBehaviour, ITaskPinView
    {
        [SerializeField] private int pinWidth;
        [SerializeField] public Button pinButton;

        private TaskPinState state;
        private GameObject highlightEffect;
        private QuestModel quest;
        private int taskId;
        private UIClickEvent uiClickEvent;
        private TaskPinType taskPinType;

        public event Action<TaskPinState, ITaskPinView> OnStateSwitched;

        /// <summary>
        /// These are write-only from outside; the second SetData reads them to configure the button
        /// view.
        /// </summary>
        public string taskName { private get; set; }
        public int clickAmount { private get; set; }
        public DirectionEnum direction { private get; set; }
        public TaskPinButtonView taskPinButtonView { get; private set; }

        /// <summary>
        /// Delegates to the button view, so it is usable only after Init has looked that view up.
        /// </summary>
        public GameResourceConfig DiscoveryItem
        {
            get { return taskPinButtonView.DiscoveryItem; }
            set { taskPinButtonView.DiscoveryItem = value; }
        }

        public TaskPinState State
        {
            get { return state; }
            set { SetState(value); }
        }

        public override void Init()
        {
            base.Init();
            uiClickEvent = new UIClickEvent();
            uiClickEvent.view = this;
            pinButton.onClick.AddListener(OnClick);
            taskPinButtonView = GetComponent<TaskPinButtonView>();
            taskPinButtonView.InjectMono(null);
            taskPinButtonView.Init();
            // Goes through SetState, so the button view is hidden and OnStateSwitched fires during
            // Init.
            State = TaskPinState.Hidden;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (pinButton != null)
            {
                pinButton.onClick.RemoveAllListeners();
            }

            if (quest != null)
            {
                quest.OnTaskComplete -= OnTaskCompleteHandler;
            }

            OnStateSwitched = null;
        }

        public void SetData(string taskName, int clickAmount, DirectionEnum direction, GameResourceConfig discoveryItem, TaskPinType taskPinType)
        {
            this.taskName = taskName;
            this.clickAmount = clickAmount;
            this.direction = direction;
            DiscoveryItem = discoveryItem;
            this.taskPinType = taskPinType;
        }

        public void SetData(QuestModel quest, int taskId, Action<TaskPinButtonParameters> taskPinButtonOnClickHandler)
        {
            this.quest = quest;
            this.taskId = taskId;
            if (quest != null)
            {
                // Removing the handler before adding it keeps a repeated SetData with the same
                // quest from subscribing twice.
                quest.OnTaskComplete -= OnTaskCompleteHandler;
                quest.OnTaskComplete += OnTaskCompleteHandler;
            }

            bool isTutorial = false;
            if (quest != null && quest.config != null)
            {
                isTutorial = quest.config.isTutorial;
            }

            taskPinButtonView.SetData(quest, taskId, taskName, clickAmount, direction, isTutorial, taskPinType, taskPinButtonOnClickHandler);
        }

        public override void OnClick()
        {
            base.OnClick();
            // Any direction other than Right opens the pin to the left.
            State = direction != DirectionEnum.Right ? TaskPinState.OpenedLeft : TaskPinState.OpenedRight;
            ICameraManager cameraManager = this.Resolve<ICameraManager>(null);
            cameraManager.CheckForNewPosition(transform.position.x, pinWidth);
            uiClickEvent.Dispatch();
        }

        private void OnTaskCompleteHandler(int taskId)
        {
            taskPinButtonView.OnTaskCompleteHandler(taskId);
            // The pin hides when its own task completes, or when any task completes once the
            // quest's clue task has been rewarded.
            if (this.taskId == taskId || quest.vo.clueTaskRewarded)
            {
                State = TaskPinState.Hidden;
            }
        }

        /// <summary>
        /// The button view is updated before the local state is stored.
        /// </summary>
        private void SetState(TaskPinState value)
        {
            taskPinButtonView.State = value;
            state = value;
            if (state.IsOpened())
            {
                // An opened pin moves its parent to the last sibling, so it draws above the other
                // pins.
                transform.parent.SetAsLastSibling();
            }

            OnStateSwitched.Dispatch(value, this);
        }

        protected override void HandlerOnSceneModeChanged(SceneMode sceneMode)
        {
            try
            {
                // The pin is visible only in Normal scene mode and when it is not Hidden;
                // exceptions from SetActive are swallowed.
                gameObject.SetActive(sceneMode == SceneMode.Normal && state != TaskPinState.Hidden);
            }
            catch
            {
            }
        }
    }
}
