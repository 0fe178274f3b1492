/*
 * Popup offering to start a date, with a title, an end-time countdown, rewards, a resource
 * condition and an optional risks panel. The injected Timer is bound to the end-time label in
 * Init, started by SetData when time remains, and stopped in OnDestroy. StartDate records how the
 * popup was left: SetData clears it and the OK click sets it, while the close button only hides,
 * so after hiding the caller can tell acceptance from dismissal. Call SetData before AddReward,
 * since SetData resets the rewards.
 */
using Hollywood.Views.Rewards;
using FenbeVex.IoC;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.Utilities.TimeUtils;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.RomanceViews
{
    public class DateStartPopup : PopupView, IDateStartPopup
    {
        [SerializeField] private Button closeButton;
        [SerializeField] private RewardsWidget rewardsWidget;

        [SerializeField] private StandardText titleText;
        [SerializeField] private StandardText endTimeText;

        [SerializeField] private Image resourceConditionImage;
        [SerializeField] private StandardText resourceConditionAmountText;

        [SerializeField] private Transform risksPanel;
        [SerializeField] private StandardText risksText;
        [SerializeField] private StandardText multiplierText;
        
        /// <summary>
        /// Injected timer that writes its countdown into endTimeText once Init binds it.
        /// </summary>
        [Inject] private Timer endTimer;

        /// <summary>
        /// False until OK is pressed; reset on every SetData.
        /// </summary>
        private bool startDate;

        public bool StartDate
        {
            get
            {
                return startDate;
            }
        }

        public override void Init()
        {
            base.Init();

            rewardsWidget.InjectMono();

            okButton.onClick.RemoveAllListeners();
            // OK goes through the overridden OnClick, which sets StartDate before the base click
            // handling.
            okButton.onClick.AddListener(OnClick);
            closeButton.onClick.AddListener(Hide);

            endTimer.Init(endTimeText, TimerCompleteHandler);
            
            // The risks panel stays hidden until AddTemptationData supplies its texts.
            risksPanel.gameObject.SetActive(false);
        }

        public override void Uninit()
        {
            okButton.onClick.RemoveAllListeners();
            closeButton.onClick.RemoveAllListeners();

            base.Uninit();
        }

        public void SetData(string title, int endTimeLeft)
        {
            titleText.TextKey = title;
            startDate = false;
            // The label is cleared so that a zero or negative time leaves it blank instead of
            // showing earlier text; the timer is started only for a positive time.
            endTimeText.text = String.Empty;

            // Rewards are cleared here, so rewards added before SetData are lost.
            rewardsWidget.Reset();

            if (endTimeLeft > 0)
            {
                endTimer.StartTimer(endTimeLeft);
            }
        }

        public void AddTemptationData(string risks, string multiplier)
        {
            risksPanel.gameObject.SetActive(true);
            risksText.text = risks;
            multiplierText.text = multiplier;
        }

        public void AddReward(int value, GameResourceConfig resource, Sprite sprite)
        {
            rewardsWidget.AddReward(value, resource, sprite);
        }

        public void SetCondition(string value, Sprite sprite)
        {
            resourceConditionImage.sprite = sprite;
            resourceConditionAmountText.text = value;
        }

        public override void OnClick()
        {
            startDate = true;
            base.OnClick();
        }

        public override void UpdateWidgets()
        {
            base.UpdateWidgets();

            rewardsWidget.Reset();
        }

        public override void EditorUpdateWidgets()
        {
            UpdateWidgets();

            base.EditorUpdateWidgets();

            // Editor preview data: three sample rewards of 5, 10 and 20 with no resource config.
            rewardsWidget.Reset();

            rewardsWidget.AddReward(5, null);
            rewardsWidget.AddReward(10, null);
            rewardsWidget.AddReward(20, null);
        }

        #region Handlers

        private void TimerCompleteHandler()
        {            
        }

        #endregion

        #region MonoBehaviour

        protected override void OnDestroy()
        {
            // Guards against the timer not having been injected before the object is destroyed.
            if (endTimer != null)
            {
                endTimer.StopTimer();
            }

            base.OnDestroy();
        }

        #endregion
    }
}
