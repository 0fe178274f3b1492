/*
 * Sidebar detail panel for one career job, showing its title, its preparation, execution,
 * mandatory and collect reward tasks with checkmarks, two optional countdown timers and two
 * buttons leading to the office location. Init hooks both buttons to NavigateToOfficeLocation and
 * Reset removes all their click listeners, so the buttons work only after Init and need Init again
 * after a Reset. SetData redraws everything from a CareerJobViewModel and stores it for the button
 * handler. FrameRect and ArrowPosition let a container lay out the panel and its pointer arrow.
 */
namespace Hollywood.Views.CareerViews
{
    using Hollywood.Views.RomanceViews;
    using Hollywood.Views.UI;
    using FenbeVex.Core.UI;
    using FenbeVex.Game.CareerSystem;
    using FenbeVex.UI;
    using UnityEngine;
    using UnityEngine.UI;

    public class CareerSidebarDetailsItemView : UIView, ISidebarDetailsView<CareerJobViewModel>, ISidebarDetailsItemView
    {
        /// <summary>
        /// Resource path of this view's prefab.
        /// </summary>
        public const string PrefabPath = "Hollywood/Views/CareerViews/CareerSidebarDetailsItemView";

        [SerializeField, Header("Common")]
        private RectTransform rectTransform;
        [SerializeField]
        private RectTransform arrowRect;
        [SerializeField]
        private RectTransform mainPanel;
        [SerializeField]
        private float bottomOffset;
        [SerializeField]
        private StandardText titleText;

        [SerializeField, Header("Tasks")]
        private DateTaskItemView preparationTask;
        [SerializeField]
        private DateTaskItemView executionTask;
        [SerializeField]
        private DateTaskItemView mandatoryTask;
        [SerializeField]
        private DateTaskItemView collectRewardTask;

        [SerializeField, Header("Timers")]
        private UITimer preparationTaskTimer;
        [SerializeField]
        private UITimer collectRewardTaskTimer;

        [SerializeField, Header("Buttons")]
        private GameObject goOfficeButton1;
        [SerializeField]
        private GameObject goOfficeButton2;

        private float defaultArrowOffset;
        private CareerJobViewModel viewModel;

        public RectTransform MyRectTransform
        {
            get
            {
                return rectTransform;
            }
        }

        public Vector2 FrameRect
        {
            get
            {
                var rect = mainPanel.sizeDelta;
                // The height excludes bottomOffset, so a 300 by 200 panel with an offset of 20
                // reports 300 by 180.
                return new Vector2(rect.x, mainPanel.sizeDelta.y - bottomOffset);
            }
        }

        public float ArrowPosition
        {
            set
            {
                // Only the y coordinate changes; the arrow keeps its x position.
                arrowRect.anchoredPosition = new Vector2(arrowRect.anchoredPosition.x, value + defaultArrowOffset);
            }
        }

        public override bool Active
        {
            get
            {
                // activeInHierarchy is also false when a parent is inactive, even after Active was
                // set to true.
                return gameObject.activeInHierarchy;
            }

            set
            {
                gameObject.SetActive(value);
            }
        }

        public override void Init()
        {
            // The arrow offset is zero, so ArrowPosition sets the arrow's y to exactly the value
            // given.
            defaultArrowOffset = 0.0f;
            goOfficeButton1.GetComponentInChildren<Button>().onClick.AddListener(NavigateToOfficeLocation);
            goOfficeButton2.GetComponentInChildren<Button>().onClick.AddListener(NavigateToOfficeLocation);
        }

        public void Reset()
        {
            // Removes every listener on these buttons, including any added outside Init.
            goOfficeButton1.GetComponentInChildren<Button>().onClick.RemoveAllListeners();
            goOfficeButton2.GetComponentInChildren<Button>().onClick.RemoveAllListeners();
        }

        public void SetData(CareerJobViewModel data)
        {
            viewModel = data;
            titleText.TextKey = data.Config.Title.TextKey;
            preparationTask.SetTitle(data.QuestPreparationTaskDescription);
            // The preparation timer gets data only for pin jobs with a positive quest time;
            // otherwise its object is hidden.
            if (data.IsPins && data.Config.QuestTime > 0)
            {
                preparationTaskTimer.SetData(new UITimerData
                {
                    countdown = true,
                    timeInSeconds = data.GetQuestTimeLeft()
                });
            }
            else
            {
                preparationTaskTimer.gameObject.SetActive(false);
            }

            preparationTask.SetCheckmark(data.IsPinsTaskDone);
            // The execution task shares the pins task checkmark.
            executionTask.SetCheckmark(data.IsPinsTaskDone);
            // The first office button needs pins done, gear not done and the player away from the
            // office. The second needs the reward state and the player away from the office.
            goOfficeButton1.gameObject.SetActive(data.IsPinsTaskDone && !data.IsGearTaskDone && !data.IsOfficeLocation);

            mandatoryTask.SetTitle(data.QuestMandatoryTaskDescription);
            mandatoryTask.SetCheckmark(data.IsGearTaskDone);
            goOfficeButton2.gameObject.SetActive(data.IsRewardState && !data.IsOfficeLocation);
            collectRewardTask.SetTitle(data.CollectTaskShortDescription);
            // This method never checks the collect reward checkmark.
            collectRewardTask.SetCheckmark(false);
            // The timer object is deactivated before the waiting check; a waiting job then gets
            // countdown data for its remaining waiting time.
            collectRewardTaskTimer.gameObject.SetActive(false);
            if (data.IsWaiting)
            {
                collectRewardTaskTimer.SetData(new UITimerData
                {
                    countdown = true,
                    timeInSeconds = data.GetWaitingTimeLeft()
                });
            }
            else
            {
                collectRewardTaskTimer.gameObject.SetActive(false);
            }
        }

        private void NavigateToOfficeLocation()
        {
            // Uses the view model from the last SetData call.
            viewModel.NavigateToOfficeLocation();
        }
    }
}
