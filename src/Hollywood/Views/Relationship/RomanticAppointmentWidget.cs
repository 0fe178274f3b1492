/*
 * Card for one romantic appointment in a list. SetItem shows its title, full duration and minimum
 * rewards. The start button raises an event carrying the card itself, so a listener can read vo
 * and config back from it. Init must run before SetItem, because it caches the AnimatedView and
 * wires the button.
 */
using System;
using FenbeVex.Core.UI;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.RelationshipSystem;
using FenbeVex.UI;
using FenbeVex.Utilities;
using FenbeVex.Utilities.TimeUtils;
using Hollywood.Views.Rewards;
using UnityEngine;

namespace Hollywood.Views.Relationship
{
    public class RomanticAppointmentWidget : UIView, IRomanticAppointmentWidget
    {
        [SerializeField]
        [Header("UI")]
        private StandardText titleText;
        [SerializeField] private StandardText timerText;
        [SerializeField] private ExtendedButton startButton;
        [SerializeField] private RewardsWidget rewardsWidget;

        private AnimatedView ani;

        public event Action<IRomanticAppointmentWidget> OnStartAppointmentClicked;

        [Inject] private PopUpManager popupManager;
        [Inject] private IWidgetManager widgetManager;
        [Inject] private ITimeFormatter timeFormatter;

        public RomanticAppointmentVO vo { get; set; }
        public RomanticAppointmentConfig config { get; set; }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            startButton.onClick.RemoveAllListeners();

            // Removes the card from the widget manager when it is destroyed, including after
            // DestroyAnimated's callback.
            widgetManager.Remove(this);
        }

        public override void Init()
        {
            base.Init();

            rewardsWidget.InjectMono();

            ani = gameObject.GetComponent<AnimatedView>();
            startButton.onClick.AddListener(() => OnStartAppointmentClicked.Dispatch(this));
        }

        public void SetItem(RomanticAppointmentConfig config, RomanticAppointmentVO vo, bool animated,
            RomanticAppointmentReward rewards)
        {
            this.config = config;
            this.vo = vo;
            titleText.text = config.descriptionText.TextKey.Translate();
            // Shows config.time, the appointment's full duration, not the time left on vo.
            timerText.text = timeFormatter.formatTime(config.time, true);
            // Clears rewards from any earlier SetItem, so reusing a card doesn't stack them.
            rewardsWidget.Reset();
            foreach (var reward in rewards.rewards)
            {
                // Cards list the minimum reward value; as in the popup, a reward with a null
                // resource is skipped here.
                if (reward.resource == null)
                {
                    continue;
                }
                rewardsWidget.AddReward(reward.minValue, reward.resource,reward.resource.sprite);
            }

            if (animated)
            {
                ani.playShowAnimation();
            }
            else
            {

                ani.ShowOrHideNotAnimated(true);
            }
        }

        public void DestroyAnimated()
        {
            // Listeners are removed first so the start button cannot fire during the animation.
            // The GameObject is destroyed from the callback handed to that animation call.
            startButton.onClick.RemoveAllListeners();
            ani.playShowAnimation(false ,() =>  gameObject.DestroyGameObject(false));
        }
    }
}
