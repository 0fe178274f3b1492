/*
 * Data type for a romance sidebar detail, plus a card view that shows a title, a mandatory task,
 * an optional task, two descriptions, a bonus slider and one of two countdowns. The mandatory task
 * decides which countdown shows. While it is unfinished the task timer runs. Once it is finished
 * the date timer runs instead. Without SecondsLeft both timers are hidden. The layout members
 * match the other details card, so the sidebar can place either card the same way.
 */
using Hollywood.Views.Rewards;
using Hollywood.Views.UI;
using FenbeVex.Core.UI;
using FenbeVex.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.RomanceViews
{
    public class RomanceSidebarDetailsData : Hollywood.Views.QuestsViews.Sidebar.Quests.SidebarDetailsData
    {
        public FenbeVex.RomanceSystem.RomanceTaskWrapper MandatoryTask;
        public FenbeVex.RomanceSystem.RomanceTaskWrapper OptionalTask;

        public string FirstDescription;
        public string SecondDescription;
        /// <summary>
        /// Null means no countdown. When it has a value, SetData reads MandatoryTask.Data.finished,
        /// so a mandatory task is needed as well.
        /// </summary>
        public int? SecondsLeft;
    }

    public class RomanceSidebarDetailsItemView2 : UIView, ISidebarDetailsView<RomanceSidebarDetailsData>, ISidebarDetailsItemView
    {
        [Header("Common")]
        [SerializeField]
        private RectTransform rectTransform;
        [SerializeField]
        private Button clickButton;
        [SerializeField]
        private RectTransform arrowRect;
        [SerializeField]
        private RectTransform mainPanel;
        [SerializeField]
        private float bottomOffset;

        [SerializeField]
        private StandardText titleText;
        [SerializeField]
        private StandardText secondDescriptionText;
        [SerializeField]
        private StandardText timeText;
        [SerializeField]
        private RewardsWidget rewardsWidget;

        [SerializeField, Header("Panels")]
        private Transform predateTasks;
        [SerializeField]
        private Transform dateTasks;
        [SerializeField]
        private Transform optionalTasks;

        [Header("Tasks")]
        [SerializeField]
        private DateTaskItemView mandatoryTask;
        [SerializeField]
        private DateTaskItemView optionalTask;
        [SerializeField]
        private StandardText dateDescription;
        [SerializeField]
        private Slider bonusSlider;

        [Header("Timers")]
        [SerializeField]
        private UITimer mandatoryTaskTimer;
        [SerializeField]
        private UITimer dateTimer;

        private float defaultArrowOffset;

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
                return new Vector2(rect.x, mainPanel.sizeDelta.y - bottomOffset);
            }
        }

        public float ArrowPosition
        {
            set
            {
                arrowRect.anchoredPosition = new Vector2(arrowRect.anchoredPosition.x, value + defaultArrowOffset);
            }
        }



        /// <summary>
        /// Active maps straight to the GameObject. The getter uses activeInHierarchy, so a card
        /// under an inactive parent reads false even after being set to true.
        /// </summary>
        public override bool Active
        {
            get
            {
                return base.gameObject.activeInHierarchy;
            }
            set
            {
                base.gameObject.SetActive(value);
            }
        }

        public override void Init()
        {
            // Only the arrow's default y is captured here; ArrowPosition offsets from it.
            defaultArrowOffset = arrowRect.anchoredPosition.y;
        }


        public void Reset()
        {
        }

        public void SetData(RomanceSidebarDetailsData data)
        {
            // The title uses the base data's description field as its text key.
            titleText.TextKey = data.description;

            if (data.MandatoryTask != null)
            {
                mandatoryTask.SetData(data.MandatoryTask);
            }

            // The optional row is hidden when there is no optional task, so data from an earlier
            // call does not linger.
            optionalTask.gameObject.SetActive(data.OptionalTask != null);
            if (data.OptionalTask != null)
            {
                optionalTask.SetData(data.OptionalTask);
            }

            if (data.OptionalTask != null)
            {
                // The bonus slider reads 0.2 when the optional task is finished and 0 otherwise,
                // including when there is no optional task.
                bonusSlider.value = data.OptionalTask.Data.finished ? 0.2f : 0;
            }
            else
            {
                bonusSlider.value = 0;
            }

            dateDescription.text = data.FirstDescription;
            secondDescriptionText.text = data.SecondDescription;

            if (data.SecondsLeft == null)
            {
                mandatoryTaskTimer.gameObject.SetActive(false);
                dateTimer.gameObject.SetActive(false);
            }
            else
            {
                // For example, with SecondsLeft 600 and the mandatory task unfinished, the task
                // timer counts down from 600 and the date timer is hidden. Once the task is
                // finished, the date timer counts down from 600 and the task timer is hidden.
                if (!data.MandatoryTask.Data.finished)
                {
                    mandatoryTaskTimer.SetData(new UITimerData
                    {
                        timeInSeconds = data.SecondsLeft.Value,
                        countdown = true
                    });

                    dateTimer.gameObject.SetActive(false);
                }
                else
                {
                    mandatoryTaskTimer.gameObject.SetActive(false);
                    dateTimer.SetData(new UITimerData
                    {
                        timeInSeconds = data.SecondsLeft.Value,
                        countdown = true
                    });
                }
            }
        }
    }
}
