/*
 * Drives the button part of a quest task pin. It shows the remaining count and a progress slider
 * for one task of a quest, and animates the pin between closed, opened-left, opened-right and
 * hidden states. A click becomes a callback carrying the click parameters when the resource value
 * it reads is positive, and an out-of-energy popup otherwise. Init must run before SetData,
 * because Init creates the events, fetches the animator and wires the opened button and the
 * QuestModelEvent listener. State changes go through SetState, which toggles the GameObject and
 * starts the UpdateState coroutine that sets the animator booleans.
 */
using System;
using System.Collections;
using Hollywood.Views.HeaderViews;
using FenbeVex.Enums;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.Events;
using FenbeVex.Game.QuestSystem;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.UI;
using FenbeVex.SceneSystem;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.QuestsViews
{
    public class TaskPinButtonView : UIView
    {
        private const string PREFABS_FOLDER = "TaskPins";

        /// <summary>
        /// In this class closedButton is only used to reach its AudioManager for the task-done
        /// sound; it gets no click listener here.
        /// </summary>
        [SerializeField] [Header("Closed state")] private ExtendedButton closedButton;
        [SerializeField] private Animator closedHighlightAnimation;

        [Header("Opened state")] [SerializeField] public ExtendedButton openedButton;
        [SerializeField] private Animator openedHighlightAnimation;
        [SerializeField] private Slider slider;
        [SerializeField] private StandardText actionText;
        [SerializeField] private StandardText amountText;

        [SerializeField] [Header("Other")] private RectTransform pointer;
        /// <summary>
        /// Passed, together with the pin's x position, to cameraManager.CheckForNewPosition after
        /// every click.
        /// </summary>
        [SerializeField] private int pinWidth;

        [Inject] private GlobalViewModel viewModel;
        [Inject] private IGameResourceModel gameResourceModel;
        [Inject] private IResourceUtils resUtils;
        [Inject] private ICameraManager cameraManager;
        [Inject] private PopUpManager popupManager;
        [Inject] private IEventManager eventManager;
        [Inject] private UnityEngine.ILogger logger;

        private GameResourceConfig discoveryItem;
        private QuestModel quest;
        private int taskId;
        /// <summary>
        /// Set from the isTutorial flag in SetData; it turns on the highlight objects and makes
        /// UpdateState drive their animators.
        /// </summary>
        private bool highlighted;
        /// <summary>
        /// Fetched in Init through As&lt;Animator&gt;(); it carries the "Desperate", "OpenedLeft"
        /// and "OpenedRight" booleans used by SetState, UpdateState and OnTaskCompleteHandler.
        /// </summary>
        private Animator animator;
        private TaskPinEvent taskPinEvent;
        private UIClickEvent uiClickEvent;
        private TaskPinType taskPinType;
        /// <summary>
        /// Tracks whether the pivot and pointer are currently flipped for a left-facing pin; it
        /// starts false, so the first Left direction triggers a flip.
        /// </summary>
        private bool mirrored;

        /// <summary>
        /// Seconds that the Hidden state waits, for a desperate pin, before clearing "Desperate"
        /// and deactivating the object.
        /// </summary>
        [SerializeField] [Range(0f, 5f)] private float desperatePinsAnimationTime = 1f;

        /// <summary>
        /// SetData replaces this delegate outright, so only the most recent handler is called.
        /// </summary>
        public event Action<TaskPinButtonParameters> onClickEvent;

        public GameResourceConfig DiscoveryItem
        {
            get { return discoveryItem; }
            set { discoveryItem = value; }
        }

        /// <summary>
        /// The setter applies the state and then refreshes the count and slider from the quest
        /// model with no delta.
        /// </summary>
        public TaskPinState State
        {
            get { return state; }
            set
            {
                SetState(value);
                UpdateValues(0);
            }
        }

        /// <summary>
        /// Written only by SetState, which lets UpdateState read the state after the coroutine
        /// resumes.
        /// </summary>
        public TaskPinState state { get; private set; }

        public override void Init()
        {
            base.Init();
            uiClickEvent = new UIClickEvent();
            uiClickEvent.view = this;
            taskPinEvent = new TaskPinEvent();
            animator = this.As<Animator>();
            openedButton.onClick.AddListener(OnClick);
            // Lets the pin refresh when its quest reaches the Collected state; OnDestroy removes
            // this listener.
            eventManager.AddListener<QuestModelEvent>(QuestModelEventHandler);
        }

        private void QuestModelEventHandler(QuestModelEvent e)
        {
            // Matches the quest by reference and ignores events for every other state.
            if (quest != null && e.quest == quest && quest.State == QuestStateEnum.Collected)
            {
                UpdateValues(0);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Guards the removal for the case where no event manager was injected.
            if (eventManager != null)
            {
                eventManager.RemoveListener<QuestModelEvent>(QuestModelEventHandler);
            }

            openedButton.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// The clickAmount argument is accepted here but not read by this method.
        /// </summary>
        public void SetData(QuestModel quest, int taskId, string actionName, int clickAmount, DirectionEnum direction, bool isTutorial, TaskPinType taskPinType, Action<TaskPinButtonParameters> taskPinButtonOnClickHandler)
        {
            onClickEvent = taskPinButtonOnClickHandler;
            actionText.text = actionName;
            this.quest = quest;
            this.taskId = taskId;
            this.taskPinType = taskPinType;
            highlighted = isTutorial;
            // Both highlight objects follow the tutorial flag, whatever state the pin is in.
            openedHighlightAnimation.gameObject.SetActive(highlighted);
            closedHighlightAnimation.gameObject.SetActive(highlighted);
            SetDirection(direction);
            UpdateValues(0);
        }

        /// <summary>
        /// UpdateValues writes the amount text first, and the text is cleared afterwards, so a
        /// reset pin shows no number even if it still has a quest.
        /// </summary>
        public void ResetPin()
        {
            Hide();
            UpdateValues(0);
            amountText.text = string.Empty;
        }

        /// <summary>
        /// quest must already be set by SetData, because it is dereferenced before anything else; a
        /// completed quest event returns early and skips the camera check and both event
        /// dispatches.
        /// </summary>
        public override void OnClick()
        {
            base.OnClick();
            if (quest.IsQuestEventCompleted)
            {
                return;
            }

            // A positive value sends the click parameters to the handler; zero or less leads to
            // the out-of-energy popup.
            int energy = resUtils.GetValue(1, false);
            if (energy > 0)
            {
                Vector3 spawnPosition = transform.position;
                if (onClickEvent != null)
                {
                    var parameters = new TaskPinButtonParameters
                    {
                        quest = quest,
                        discoveryItem = discoveryItem,
                        spawnPosition = spawnPosition,
                        taskId = taskId,
                        taskPinType = taskPinType
                    };
                    onClickEvent.Dispatch(parameters);
                }

                // Refreshes the display from the model after the handler has run.
                UpdateValues(0);
            }
            else
            {
                logger.Log("running out of energy: " + resUtils.ToEnergyInfoString());
                // A popup defined in the active quest's config is preferred over the default one,
                // and its custom values are applied only when they are present.
                QuestModel activeQuest = viewModel.quests.ActiveQuest;
                if (activeQuest != null && activeQuest.config.customOutOfEnergyPopUp != null)
                {
                    var popup = (OutOfResourcePopup)popupManager.Show(activeQuest.config.customOutOfEnergyPopUp, null, true, true);
                    popup.InitView(GameResourceEnum.Energy);
                    popup.InjectMono(null);
                    if (activeQuest.config.customOutOfEnergyPopUpValues != null)
                    {
                        popup.SetProperties(activeQuest.config.customOutOfEnergyPopUpValues);
                    }
                }
                else
                {
                    var popup = popupManager.Show<OutOfResourcePopup>(null, true, true, false, true);
                    popup.InitView(GameResourceEnum.Energy);
                    popup.InjectMono(null);
                }
            }

            // Runs in both branches, so the camera is checked even when the out-of-energy popup
            // opens.
            cameraManager.CheckForNewPosition(transform.position.x, pinWidth);
            taskPinEvent.Dispatch();
            uiClickEvent.Dispatch();
        }

        /// <summary>
        /// Flips only when the requested facing differs from the current one. For example, with
        /// mirrored false, Left flips and sets mirrored true, a second Left does nothing, and Right
        /// flips back.
        /// </summary>
        private void SetDirection(DirectionEnum direction)
        {
            RectTransform rectTransform = GetComponent<RectTransform>();
            if ((direction == DirectionEnum.Left) != mirrored)
            {
                mirrored = !mirrored;
                // Mirrors the pivot when the pin's facing changes, e.g. a pivot x of 0.2 becomes 0.8, and
                // flips the pointer's x offset to match.
                rectTransform.pivot = new Vector2(1f - rectTransform.pivot.x, rectTransform.pivot.y);
                // After the pivot changes, the anchored position is reset to zero.
                rectTransform.anchoredPosition = Vector2.zero;
                pointer.anchoredPosition = new Vector2(pointer.anchoredPosition.x * -1f, pointer.anchoredPosition.y);
            }
        }

        /// <summary>
        /// TaskPinView calls this for every completed task of the quest, so the id check keeps the
        /// sound to this pin's own task. For desperate pins it also sets "Desperate", which
        /// SetState and the Hidden case read.
        /// </summary>
        public void OnTaskCompleteHandler(int val)
        {
            if (val == taskId)
            {
                closedButton.AudioManager.PlaySound(closedButton.AudioManager.Config.taskDone, false);
                if (taskPinType == TaskPinType.Desperate)
                {
                    animator.SetBool("Desperate", true);
                }
            }
        }

        /// <summary>
        /// Every call in this class passes 0. For example, with maxProgress 5 and currentProgress 2
        /// the remaining count is 3, the text reads "3" and the slider is 0.4; at currentProgress 5
        /// the remaining count is 0, the text is empty and the slider is 1.
        /// </summary>
        private void UpdateValues(int delta = 0)
        {
            if (quest == null)
            {
                return;
            }

            // A taskId beyond the progress array leaves both the text and the slider untouched.
            if (taskId >= quest.vo.tasksProgress.Length)
            {
                return;
            }

            QuestVO.TaskProgress progress = quest.vo.tasksProgress[taskId];
            int remaining = progress.maxProgress - (progress.currentProgress + delta);
            if (amountText != null)
            {
                amountText.text = remaining <= 0 ? string.Empty : remaining.ToString();
            }

            float value = (float)(progress.currentProgress + delta) / progress.maxProgress;
            slider.value = value;
        }

        private void SetState(TaskPinState state)
        {
            // Unity's overloaded equality reports a destroyed component as null, so a state set on
            // a destroyed pin is dropped.
            if (this == null || gameObject == null)
            {
                return;
            }

            this.state = state;
            // While "Desperate" is set, the object is left active so the Hidden case can play its
            // animation before it deactivates the object itself.
            if (!animator.GetBool("Desperate"))
            {
                gameObject.SetActive(state != TaskPinState.Hidden);
            }

            // Unity cannot start a coroutine on an inactive object, so no coroutine is started
            // when the pin has been hidden this way.
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(UpdateState());
            }
        }

        private IEnumerator UpdateState()
        {
            switch (state)
            {
                case TaskPinState.Closed:
                    animator.SetBool("OpenedLeft", false);
                    animator.SetBool("OpenedRight", false);
                    if (highlighted)
                    {
                        // Waits for the highlight animator to be initialized before setting its
                        // parameter.
                        yield return new WaitUntil(() => closedHighlightAnimation.isInitialized);
                        closedHighlightAnimation.SetBool("IsOpen", false);
                    }
                    break;
                case TaskPinState.OpenedLeft:
                    animator.SetBool("OpenedLeft", true);
                    animator.SetBool("OpenedRight", false);
                    if (highlighted)
                    {
                        yield return new WaitUntil(() => openedHighlightAnimation.isInitialized);
                        openedHighlightAnimation.SetBool("IsOpen", true);
                    }
                    break;
                case TaskPinState.OpenedRight:
                    animator.SetBool("OpenedLeft", false);
                    animator.SetBool("OpenedRight", true);
                    if (highlighted)
                    {
                        yield return new WaitUntil(() => openedHighlightAnimation.isInitialized);
                        openedHighlightAnimation.SetBool("IsOpen", true);
                    }
                    break;
                case TaskPinState.Hidden:
                    // Only a desperate pin whose task has completed waits out the animation time
                    // before it is deactivated; every other pin hides at once.
                    if (taskPinType == TaskPinType.Desperate && animator.GetBool("Desperate"))
                    {
                        yield return new WaitForSeconds(desperatePinsAnimationTime);
                        animator.SetBool("Desperate", false);
                    }
                    gameObject.SetActive(false);
                    break;
            }

            yield return null;
        }
    }
}
