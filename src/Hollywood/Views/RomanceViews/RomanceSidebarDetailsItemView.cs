/*
 * Sidebar detail card with a title, a description, a rewards row and two countdowns: one until
 * something starts and one until it ends. SetData resets every part, then shows each timer panel
 * only when its seconds count is positive. Each timer hides its own panel when it completes. The
 * injected timers are stopped when the card is deactivated or destroyed.
 */
using System;
using FenbeVex.Core.UI;
using FenbeVex.IoC;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.Utilities;
using FenbeVex.Utilities.TimeUtils;
using UnityEngine;
using UnityEngine.UI;
using Hollywood.Views.Rewards;

namespace Hollywood.Views.RomanceViews
{
    /// <summary>
    /// Implements ISidebarDetailsItemView through MyRectTransform, FrameRect and ArrowPosition,
    /// which the sidebar can use to lay out the card and its pointer arrow.
    /// </summary>
    public class RomanceSidebarDetailsItemView : UIView, ISidebarDetailsItemView
    {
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
        private StandardText descriptionText;
        [SerializeField]
        private Transform startTimerPanel;
        [SerializeField]
        private Transform endTimerPanel;
        [SerializeField]
        private StandardText startTimeText;
        [SerializeField]
        private StandardText endTimeText;
        [SerializeField]
        private RewardsWidget rewardsWidget;

        public event Action clickEvent;

        /// <summary>
        /// Two separate injected timers, one per countdown. Init binds each to its own text and
        /// completion handler.
        /// </summary>
        [Inject]
        private Timer startTimer;

        [Inject]
        private Timer endTimer;

        /// <summary>
        /// The arrow's y position as laid out, captured in Init. ArrowPosition adds its value to
        /// this offset.
        /// </summary>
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
                // The height is reported without bottomOffset. For example, a 400×300 panel with
                // an offset of 20 yields 400×280.
                return new Vector2(rect.x, mainPanel.sizeDelta.y - bottomOffset);
            }
        }

        public float ArrowPosition
        {
            set
            {
                // Only y changes. For example, a default offset of 15 and a value of 100 put the
                // arrow at y = 115.
                arrowRect.anchoredPosition = new Vector2(arrowRect.anchoredPosition.x, value + defaultArrowOffset);
            }
        }

        public override bool Active
        {
            get
            {
                return base.Active;
            }
            set
            {
                base.Active = value;
                // Deactivating stops both countdowns. Activating does not restart them; only
                // SetData starts timers.
                if (!value)
                {
                    startTimer.StopTimer();
                    endTimer.StopTimer();
                }
            }
        }

        public override void Init()
        {
            base.Init();
            rewardsWidget.InjectMono();
            // The timers are bound to their texts here, so Init must run before SetData calls
            // StartTimer.
            startTimer.Init(startTimeText, StartTimerCompleteHandler);
            endTimer.Init(endTimeText, EndTimerCompleteHandler);
            // Captured before any ArrowPosition assignment, so this is the untouched layout value.
            defaultArrowOffset = arrowRect.anchoredPosition.y;
            clickButton.onClick.AddListener(OnClick);
        }

        public override void Uninit()
        {
            base.Uninit();
        }

        /// <summary>
        /// This overload writes the description through text directly, whereas the four-argument
        /// overload sets TextKey.
        /// </summary>
        public void SetData(string value)
        {
            descriptionText.text = value;
        }

        public void SetData(string title, string description, int startTimeLeft, int endTimeLeft)
        {
            // Both panels are hidden and both timer texts cleared first, so a reused card whose
            // new data has no time left shows no stale countdown.
            startTimerPanel.gameObject.SetActive(false);
            endTimerPanel.gameObject.SetActive(false);
            rewardsWidget.Reset();
            titleText.TextKey = title;
            descriptionText.TextKey = description;
            startTimeText.TextKey = string.Empty;
            endTimeText.TextKey = string.Empty;
            // MaxItems is set to 3 after the widget reset.
            rewardsWidget.MaxItems = 3;
            // Zero or negative means no countdown. For example, startTimeLeft 0 with endTimeLeft
            // 3600 shows only the end timer.
            if (startTimeLeft > 0)
            {
                startTimer.StartTimer(startTimeLeft);
                startTimerPanel.gameObject.SetActive(true);
            }
            if (endTimeLeft > 0)
            {
                endTimer.StartTimer(endTimeLeft);
                endTimerPanel.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Rewards are appended one call at a time after SetData has reset the widget.
        /// </summary>
        public void AddReward(int value, GameResourceConfig resource, Sprite sprite)
        {
            rewardsWidget.AddReward(value, resource, sprite, string.Empty, false);
        }

        public override void OnClick()
        {
            base.OnClick();
            clickEvent.Dispatch();
        }

        public override void UpdateWidgets()
        {
            base.UpdateWidgets();
            rewardsWidget.Reset();
        }

        /// <summary>
        /// Editor preview that fills the widget with three placeholder rewards of 5, 10 and 20,
        /// with no resource or sprite.
        /// </summary>
        public override void EditorUpdateWidgets()
        {
            UpdateWidgets();
            base.EditorUpdateWidgets();
            rewardsWidget.Reset();
            rewardsWidget.AddReward(5, null, null, string.Empty, false);
            rewardsWidget.AddReward(10, null, null, string.Empty, false);
            rewardsWidget.AddReward(20, null, null, string.Empty, false);
        }

        private void StartTimerCompleteHandler()
        {
            startTimerPanel.gameObject.SetActive(false);
            TimerCompleteHandler();
        }

        private void EndTimerCompleteHandler()
        {
            endTimerPanel.gameObject.SetActive(false);
            TimerCompleteHandler();
        }

        private void TimerCompleteHandler()
        {

        }

        protected override void OnDestroy()
        {
            // Stopping is skipped when no timer was injected.
            if (startTimer != null)
            {
                startTimer.StopTimer();
                endTimer.StopTimer();
            }
            clickButton.onClick.RemoveAllListeners();
            base.OnDestroy();
        }
    }
}
