/*
 * Shows one popup in two modes: speeding up a running romantic appointment, or unlocking an
 * appointment slot. ShowSpeedup fills in the title, appointment name, rewards and a countdown, and
 * also hands the timer the price refresh. ShowUnlockSlot shows an info line and the slot's fixed
 * price, with the timer panel hidden. In both modes the purchase button only raises an event
 * carrying the appointment or slot, for a subscriber to act on. Speed-up mode sets a shared
 * view-model flag that OnDestroy clears, and a tutorial update is dispatched each time.
 */
using System;
using FenbeVex.Configs;
using FenbeVex.Core.UI;
using FenbeVex.Game;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.RelationshipSystem;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.Utilities;
using FenbeVex.Utilities.TimeUtils;
using Hollywood.Views.Rewards;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.Relationship
{
    public class RomanticAppointmentSpeedupUnlockPopup : PopupView, IRomanticAppointmentSpeedupUnlockPopup
    {
        [Header("UI")]
        [SerializeField] private StandardText titleText;
        [SerializeField] private StandardText infoText;

        [Header("Purchase Button")]
        [SerializeField] private ExtendedButton purchaseButton;
        [SerializeField] private StandardText priceText;
        [SerializeField] private Image priceIcon;
        [SerializeField] private StandardText buttonText;

        [Header("Timer")]
        [SerializeField] private GameObject timerPanel;
        [SerializeField] private StandardText appointmentNameText;
        [SerializeField] private StandardText timerText;
        [SerializeField] private Slider timerSlider;

        [Header("Rewards")]
        [SerializeField] private RewardsWidget rewardsWidgetPanel;

        public event Action<RomanticAppointmentVO> OnSpeedUpButtonClicked;
        public event Action<RomanticAppointmentSlot> OnUnlockSlotButtonClicked;

        /// <summary>
        /// Set first in ShowSpeedup because UpdateSpeedupPriceText reads it; it stays null in
        /// unlock-slot mode.
        /// </summary>
        private RomanticAppointmentVO vo;

        [Inject] private GameConfig gameConfig;
        [Inject] private IGameResourceCollection gameResources;
        [Inject] private RomanticAppointmentsViewModel viewModel;
        [Inject] private PopUpManager popupManager;
        [Inject] private IRomanticAppointmentUtilis romanticHelper;
        [Inject] private GlobalViewModel globalViewModel;
        [Inject] private Timer timer;

        protected override void OnDestroy()
        {
            base.OnDestroy();

            purchaseButton.onClick.RemoveAllListeners();

            if (timer != null)
            {
                timer.Uninit();
            }

            // This also runs in unlock-slot mode, where the flag was never set.
            globalViewModel.RomanticAppointmenSpeedupViewIsOpen = false;
            globalViewModel.DispatchOnUpdateTutorial();
        }

        public void ShowSpeedup(RomanticAppointmentVO vo, RomanticAppointmentConfig config, RomanticAppointmentReward appointmentReward)
        {
            this.vo = vo;

            infoText.gameObject.SetActive(false);
            timerPanel.gameObject.SetActive(true);

            titleText.TextKey = "romanticappointment.speedup.title";
            buttonText.TextKey = "romanticappointment.speedup.button";
            purchaseButton.onClick.AddListener(() => OnSpeedUpButtonClicked.Dispatch(vo));
            appointmentNameText.TextKey = config.descriptionText.TextKey;

            // Example: config.time 3600 with 900 left sizes the slider for 3600 and starts it at
            // 900. Zero or less means the appointment is over, so the price is blanked and
            // purchase is disabled instead of starting a timer.
            int timeLeft = romanticHelper.TimeLeft(vo);
            if (timeLeft > 0)
            {
                // The price is set once up front so the text isn't blank before the timer first
                // calls back.
                UpdateSpeedupPriceText();
                timer.Init(timerText, OnTimerComplete, "romanticappointment.speedup.timeleft".Translate(), UpdateSpeedupPriceText);
                timer.InitSlider(timerSlider, config.time);
                timer.StartTimer(timeLeft);
            }
            else
            {
                priceText.text = string.Empty;
                purchaseButton.interactable = false;
            }

            SetRewards(appointmentReward);

            globalViewModel.RomanticAppointmenSpeedupViewIsOpen = true;
            globalViewModel.DispatchOnUpdateTutorial();
        }

        private void SetRewards(RomanticAppointmentReward appointmentReward)
        {
            // Uses each reward's Value, whereas the appointment card lists minValue.
            foreach (GameResourceTransaction reward in appointmentReward.rewards)
            {
                if (reward.resource == null)
                {
                    continue;
                }

                // AddReward returns null once the widget's MaxItems is reached;
                // no further rewards are added after that.
                RewardWidget widget = rewardsWidgetPanel.AddReward(reward.Value, reward.resource, reward.resource.sprite);
                if (widget == null)
                {
                    break;
                }

                ReEnableChildrensBehaviours(widget);
            }

            // The panel is activated even if every reward was skipped.
            rewardsWidgetPanel.gameObject.SetActive(true);
        }

        /// <summary>
        /// Passing true also returns components on inactive children, so every Behaviour on the
        /// widget and beneath it is enabled. GameObjects that are inactive stay inactive.
        /// </summary>
        private void ReEnableChildrensBehaviours(RewardWidget widget)
        {
            Behaviour[] childrens = widget.GetComponentsInChildren<Behaviour>(true);

            foreach (Behaviour child in childrens)
            {
                child.enabled = true;
            }
        }

        private void UpdateSpeedupPriceText()
        {
            // Example: 12 shows "12" with the icon. 0 hides both the text and the icon, though the
            // text still holds "0".
            int updatedPrice = viewModel.GetSpeedUpPrice(vo);
            priceText.text = updatedPrice.ToString();
            priceText.gameObject.SetActive(updatedPrice > 0);
            priceIcon.gameObject.SetActive(updatedPrice > 0);
        }

        /// <summary>
        /// Leaves vo unset, starts no timer and doesn't touch the tutorial flag. The price icon and
        /// the button's interactability are left as they were.
        /// </summary>
        public void ShowUnlockSlot(RomanticAppointmentSlot slot)
        {
            infoText.gameObject.SetActive(true);
            timerPanel.gameObject.SetActive(false);

            titleText.TextKey = "romanticappointment.unlockslot.title";
            infoText.TextKey = "romanticappointment.unlockslot.info";
            buttonText.TextKey = "romanticappointment.unlockslot.button";
            purchaseButton.onClick.AddListener(() => OnUnlockSlotButtonClicked.Dispatch(slot));
            priceText.text = slot.unlockPrice.ToString();
        }

        /// <summary>
        /// Completion callback for the timer: disables purchase as an expired appointment does in
        /// ShowSpeedup, then closes the popup.
        /// </summary>
        private void OnTimerComplete()
        {
            timer.StopTimer();

            priceText.text = string.Empty;
            purchaseButton.interactable = false;

            Hide();
        }
    }
}
