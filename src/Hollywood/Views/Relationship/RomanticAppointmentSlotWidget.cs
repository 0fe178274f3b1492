/*
 * Shows one appointment slot in one of four mutually exclusive states: empty, in progress, ready
 * to collect, or locked. InitSlot stores the slot's identity and lock flag, and it must run before
 * CreateSlot, which reads both to pick the first state. StartAppointment, SpeedupSlot, CollectSlot
 * and UnlockSlot then move the slot between states, with the particle effect. One injected timer
 * drives the progress countdown. It is stopped on every change away from progress, and its
 * completion callback moves the slot to collect. A tap on the start button raises OnSlotClicked
 * with this widget.
 */
using System;
using Hollywood.Views.Relationship.SlotsStates;
using FenbeVex.Core.UI;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.RelationshipSystem;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.Utilities;
using FenbeVex.Utilities.TimeUtils;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.Relationship
{
    public class RomanticAppointmentSlotWidget : UIView, IRomanticAppointmentSlotWidget
    {
        [SerializeField] [Header("UI")] private ExtendedButton startButton;

        [SerializeField] private SlotEmptyState emptyState;

        [SerializeField] private SlotProgressState progressState;

        [SerializeField] private SlotCollectState collectState;
        [SerializeField] private SlotLockedState lockedState;

        [SerializeField] private ParticleSystem particle;

        public event Action<IRomanticAppointmentSlotWidget> OnSlotClicked;

        public RomanticAppointmentConfig config { get; set; }
        public RomanticAppointmentReward rewards { get; set; }
        public RomanticAppointmentVO vo { get; set; }
        public RomanticAppointmentSlot slot { get; set; }
        public int slotId { get; set; }

        /// <summary>
        /// Set by InitSlot and cleared by UnlockSlot. CreateSlot checks it first, so a locked slot
        /// shows its unlock price even when an appointment is passed in.
        /// </summary>
        private bool isLocked;

        [Inject] private IWidgetManager widgetManager;
        [Inject] private IRomanticAppointmentUtilis romanticHelper;
        [Inject] private Timer timer;

        /// <summary>
        /// Cleans up in order: button listeners, then the running countdown, then the widget
        /// manager's record of this widget.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            startButton.onClick.RemoveAllListeners();
            if (timer != null)
            {
                timer.Uninit();
            }

            widgetManager.Remove(this);
        }

        public override void Init()
        {
            base.Init();
            collectState.rewardsWidget.InjectMono();
            // Passing this lets the listener tell which slot was tapped. The event field is read
            // only when the tap happens.
            startButton.onClick.AddListener(() => OnSlotClicked.Dispatch(this));
        }

        /// <summary>
        /// Only stores values. CreateSlot relies on isLocked and slot.unlockPrice being set here
        /// first.
        /// </summary>
        public void InitSlot(int slotId, RomanticAppointmentSlot slot, bool isLocked)
        {
            this.slotId = slotId;
            this.slot = slot;
            this.isLocked = isLocked;
        }

        public void CreateSlot(RomanticAppointmentVO vo, RomanticAppointmentConfig config, RomanticAppointmentReward rewards)
        {
            // Stops any countdown left from an earlier state before a new state is chosen.
            timer.Uninit();
            if (!isLocked)
            {
                if (vo != null)
                {
                    // The fields are kept only when an appointment exists. The empty branch goes
                    // through ShowEmptyState, which nulls them.
                    this.vo = vo;
                    this.config = config;
                    this.rewards = rewards;

                    int time = romanticHelper.TimeLeft(vo);
                    // A time left of 0 still counts as running and only a negative value counts as
                    // finished. For example, 0 shows progress and -1 shows collect.
                    if (time >= 0)
                    {
                        ShowProgressState(false);
                    }
                    else
                    {
                        ShowCollectState(false);
                    }
                }
                else
                {
                    ShowEmptyState(false);
                }
            }
            else
            {
                ShowLockedState(slot.unlockPrice);
            }
        }

        /// <summary>
        /// Unlike CreateSlot, this ignores isLocked and animates the state change.
        /// </summary>
        public void StartAppointment(RomanticAppointmentVO vo, RomanticAppointmentConfig config, RomanticAppointmentReward rewards)
        {
            this.vo = vo;
            this.config = config;
            this.rewards = rewards;

            int time = romanticHelper.TimeLeft(vo);
            if (time >= 0)
            {
                ShowProgressState(true);
            }
            else
            {
                ShowCollectState(true);
            }
        }

        public void UnlockSlot()
        {
            isLocked = false;

            ShowEmptyState(true);
        }

        /// <summary>
        /// Switches straight to collect without checking the time left. It reuses the rewards
        /// stored when the appointment started.
        /// </summary>
        public void SpeedupSlot()
        {
            ShowCollectState(true);
        }

        public void CollectSlot()
        {
            ShowEmptyState(true);
        }

        /// <summary>
        /// Hides all four states before showing one, so exactly one is visible. Animation applies
        /// only when the state object has an AnimatedView. Otherwise the object is just activated.
        /// </summary>
        private void ActivateState(Component state, bool showAnimated)
        {
            emptyState.gameObject.SetActive(false);
            progressState.gameObject.SetActive(false);
            collectState.gameObject.SetActive(false);
            lockedState.gameObject.SetActive(false);

            state.gameObject.SetActive(true);
            AnimatedView show = state.gameObject.GetComponent<AnimatedView>();
            if (show != null)
            {
                if (showAnimated)
                {
                    show.playShowAnimation(true);
                }
                else
                {
                    show.ShowOrHideNotAnimated(true);
                }
            }
        }

        private void ShowEmptyState(bool showEffect)
        {
            // Cleared so that nothing later reads a finished or collected appointment. The button
            // is disabled because an empty slot has nothing to act on.
            vo = null;
            config = null;
            rewards = null;

            ActivateState(emptyState, false);
            timer.Uninit();
            startButton.interactable = false;

            if (showEffect)
            {
                particle.gameObject.SetActive(true);
                particle.Play();
            }
        }

        private void ShowProgressState(bool showAnimated)
        {
            int time = romanticHelper.TimeLeft(vo);

            ActivateState(progressState, showAnimated);
            // The slider is scaled to the full duration, config.time, while the countdown starts
            // from the remaining time. This way a partly elapsed appointment shows a partly filled
            // bar.
            timer.Init(progressState.timerText, OnTimerComplete, string.Empty, null);
            timer.InitSlider(progressState.slider, config.time);
            timer.StartTimer(time);
            progressState.info.text = config.descriptionText.TextKey.Translate();
            startButton.interactable = true;
        }

        private void ShowCollectState(bool showEffect)
        {
            ActivateState(collectState, false);

            timer.Uninit();

            collectState.rewardsWidget.Reset();
            // Transactions with no resource are skipped because adding one reads resource.sprite.
            foreach (GameResourceTransaction reward in rewards.rewards)
            {
                if (reward.resource == null)
                {
                    continue;
                }
                collectState.rewardsWidget.AddReward(reward.Value, reward.resource, reward.resource.sprite, null, true);
            }

            startButton.interactable = true;

            if (showEffect)
            {
                particle.gameObject.SetActive(true);
                particle.Play();
            }
        }

        private void ShowLockedState(int price)
        {
            ActivateState(lockedState, false);
            // The button stays enabled while locked, so OnSlotClicked also fires for locked slots.
            startButton.interactable = true;
            lockedState.info.text = price.ToString();
        }

        /// <summary>
        /// When the countdown ends, the slot moves to collect with the effect, matching a speed-up.
        /// </summary>
        private void OnTimerComplete()
        {
            timer.Uninit();
            ShowCollectState(true);
        }
    }
}
