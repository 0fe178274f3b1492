/*
 * Drives one career job card: SetData binds a job, resets the timer and wires the skip and collect
 * buttons, and UpdateState redraws the card for the job's current state. UpdateState clears every
 * control, then shows only what that state needs: the activation button for New and Gear, a
 * running timer and skip button for Wait, and the collect button for Reward. Button clicks call
 * the job view model (Activate, Deliver, Speedup, Collect) and open an out-of-resource popup when
 * the check fails. The injected timer is shared by all states, so every path that leaves or
 * rebinds a state calls Uninit first. Dispose and OnDestroy stop the timer and drop all click
 * listeners.
 */
using Assets.FenbeVex.Common.Callback;
using FenbeVex.Enums;
using FenbeVex.Game.CareerSystem;
using FenbeVex.GameResourceSystem;
using FenbeVex.Utilities.TimeUtils;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Hollywood.Views.CareerViews
{
    public abstract class AbstractCareerJobWidget : FenbeVex.UI.UIView, IDisposable
    {
        /// <summary>
        /// Shared by SetData, ClearState, WaitingState and Dispose; only WaitingState starts it,
        /// and each of the others stops it.
        /// </summary>
        [FenbeVex.IoC.Inject] protected Timer timer;
        /// <summary>
        /// Used only by the two ShowPopup overloads to open the out-of-resource popup.
        /// </summary>
        [FenbeVex.IoC.Inject] protected FenbeVex.UI.PopUpManager popupManager;

        [Header("Activate Button")]
        [SerializeField] private FenbeVex.UI.StandardText activateButtonLabel;

        [SerializeField] private FenbeVex.UI.StandardText activateButtonResourceLabel; //amount of resource to spend to activate this job
        [SerializeField] private Image activateButtonResourceIcon;

        [Header("Title and Description")]
        [SerializeField] private FenbeVex.UI.StandardText jobTitleText;

        [SerializeField] private FenbeVex.UI.StandardText jobDescriptionText;

        [Header("Skip Button")]
        [SerializeField] private FenbeVex.UI.ExtendedButton skipButton;

        [SerializeField] private FenbeVex.UI.StandardText skipButtonLabel;
        [SerializeField] private FenbeVex.UI.StandardText skipButtonAmount; //amount of resource to speed up this job

        [Header("Collect Button")]
        [SerializeField] private FenbeVex.UI.ExtendedButton collectButton;

        [SerializeField] private FenbeVex.UI.StandardText collectButtonLabel;

        [Header("Timer Componet")]
        [SerializeField] private RectTransform timerComponent;

        [SerializeField] private FenbeVex.UI.StandardText timerLabel;

        [Header("Timer Progress Componet")]
        [SerializeField] private RectTransform timerProgressComponent;

        [SerializeField] private Slider timerSlider;

        [SerializeField] private FenbeVex.UI.StandardText timerProgressLabel;

        [Header("Background")]
        [SerializeField] private Image background;
        /// <summary>
        /// The New and Active sprites are read through virtual properties so a subclass can swap
        /// them; the disabled sprite is used directly.
        /// </summary>
        [SerializeField] private Sprite newStateBackgroundSprite;
        [SerializeField] private Sprite activeStateBackgroundSprite;
        [SerializeField] private Sprite disabledStateBackgroundSprite;

        protected CareerViewModel viewModel;
        protected CareerJobViewModel jobViewModel;
        /// <summary>
        /// Returns null once Dispose has run, which is what TimerProgressHandler checks for.
        /// </summary>
        public CareerJobViewModel Job { get { return jobViewModel; } }
        /// <summary>
        /// Set by UpdateState before the state method runs, because SetupActivionButton reads it to
        /// enable or disable the activation button.
        /// </summary>
        protected bool interactable;
        protected virtual Sprite NewStateBackground { get { return newStateBackgroundSprite; } }
        protected virtual Sprite ActiveStateBackground { get { return activeStateBackgroundSprite; } }

        /// <summary>
        /// Listeners on the skip and collect buttons are replaced here, so each click acts only on
        /// the job given last.
        /// </summary>
        public virtual void SetData(CareerJobViewModel job, CareerViewModel viewModel)
        {
            // Stops any countdown from the job bound before, so its ticks no longer reach this
            // card.
            timer.Uninit();

            jobViewModel = job;
            this.viewModel = viewModel;
            // The lambda captures this job, so earlier listeners are removed before it is added.
            skipButton.onClick.RemoveAllListeners();
            skipButton.onClick.AddListener(delegate { OnSkipButtonClickHandler(this, job); });
            // SetData leaves these controls hidden; they appear only when UpdateState is called
            // for the new job.
            skipButton.gameObject.SetActive(false);
            collectButton.onClick.RemoveAllListeners();
            collectButton.onClick.AddListener(delegate { OnCollectClickHandler(this, job); });
            collectButton.gameObject.SetActive(false);
            timerProgressComponent.gameObject.SetActive(false);
            // Sets the title, description and duration text once per bound job, because
            // UpdateState does not refresh them.
            UpdateText();
        }

        public virtual void UpdateState(bool interactable)
        {
            this.interactable = interactable;
            // Everything is hidden first, so each state method only has to turn on its own
            // controls; a state not listed in the switch leaves the card blank and keeps its old
            // background.
            ClearState();
            switch (jobViewModel.CurrentState)
            {
                case CareerJobState.New:
                    NewState();
                    break;

                // Location and Pins share one view that only sets the active background and shows
                // no buttons.
                case CareerJobState.Location:
                case CareerJobState.Pins:
                    QuestState();
                    break;

                case CareerJobState.Gear:
                    GearState();
                    break;

                case CareerJobState.Wait:
                    WaitingState();
                    break;

                case CareerJobState.Reward:
                case CareerJobState.PercentReward:
                    RewardState();
                    break;

                default:
                    break;
            }
            // Runs after the state method so that the disabled sprite replaces whatever background
            // that state picked.
            if (!interactable)
            {
                UpdateBackground(disabledStateBackgroundSprite);
            }
            // Forces layout to update at once so sizes reflect the controls just shown or hidden.
            Canvas.ForceUpdateCanvases();
        }

        protected virtual void ClearState()
        {
            timer.Uninit();
            // button is not declared in this class; it is the activation button that
            // SetupActivionButton sets up.
            button.gameObject.SetActive(false);
            skipButton.gameObject.SetActive(false);
            collectButton.gameObject.SetActive(false);
            timerProgressComponent.gameObject.SetActive(false);
        }

        private void RewardState()
        {
            collectButton.gameObject.SetActive(true);
            // The label comes from the job, so the Reward and PercentReward states can show
            // different text.
            collectButtonLabel.text = jobViewModel.CollectButtonLabel;
            UpdateBackground(ActiveStateBackground);
        }

        protected void UpdateBackground(Sprite image)
        {
            this.background.sprite = image;
        }

        private void GearState()
        {
            // The gear step shows the waiting cost, and OnGearClickHandler checks that same cost
            // through CanDeliver.
            SetupActivionButton(jobViewModel.GearTaskButtonLabel, jobViewModel.WaitingCostText, jobViewModel.WaitingCostIcon, OnGearClickHandler);
            UpdateBackground(ActiveStateBackground);
        }

        private void QuestState()
        {
            UpdateBackground(ActiveStateBackground);
        }

        private void WaitingState()
        {
            skipButton.gameObject.SetActive(true);
            timerProgressComponent.gameObject.SetActive(true);

            // With no time left the skip button and progress bar are shown, but no timer runs and
            // the skip price stays as it was.
            if (Job.GetWaitingTimeLeft() > 0)
            {
                timer.Init(timerProgressLabel, OnTimerComplete, null, TimerProgressHandler);
                timer.StartTimer(Job.GetWaitingTimeLeft());
                skipButtonAmount.text = Job.GetSkipPrice().AbsValue.ToString();
                timerSlider.minValue = 0;
                // The slider runs from 0 to the full waiting duration, and TimerProgressHandler
                // fills it with the time already spent.
                timerSlider.maxValue = Job.Config.WaitingDuration;
            }
            UpdateBackground(ActiveStateBackground);
        }

        protected virtual void NewState()
        {
            // Protected and virtual so a subclass can change the New state; it uses the plain
            // cost, not the waiting cost.
            SetupActivionButton(jobViewModel.AcceptButtonLabel, jobViewModel.CostText, jobViewModel.CostIcon, OnJobAvtivateButtonClickHandler);
            UpdateBackground(NewStateBackground);
        }

        private void UpdateText()
        {
            jobTitleText.TextKey = jobViewModel.TitleKey;
            jobDescriptionText.TextKey = jobViewModel.DescriptionKey;
            timerLabel.text = Job.DurationText;
        }

        private bool disposed;

        public void Dispose()
        {
            // A second call does nothing, so Dispose being run both directly and from OnDestroy is
            // harmless.
            if (disposed)
return;
            disposed = true;

            if (timer != null)
                timer.Uninit();
            // Clearing the job makes Job null, which stops TimerProgressHandler from using it on a
            // late tick.
            if (jobViewModel != null)
                jobViewModel = null;
            if (button != null)
                button.onClick.RemoveAllListeners();
            if (skipButton != null)
                skipButton.onClick.RemoveAllListeners();
            if (collectButton != null)
                collectButton.onClick.RemoveAllListeners();
        }

        protected override void OnDestroy()
        {
            // Releases the timer and listeners before the base view tears down.
            Dispose();
            base.OnDestroy();
        }

        private void TimerProgressHandler()
        {
            // Timer ticks can come after the card is destroyed or disposed, so missing references
            // end the update quietly.
            if (skipButtonAmount == null || timerSlider == null || Job == null)
                return;
            skipButtonAmount.text = Job.GetSkipPrice().AbsValue.ToString();
            // Fills the slider with the time already spent: with a 600 duration and 150 left, the
            // value is 450.
            timerSlider.value = Job.Config.WaitingDuration - Job.GetWaitingTimeLeft();
        }

        private void OnTimerComplete()
        {
            // Only stops the timer; the card shows a new state only when UpdateState is called
            // again.
            timer.Uninit();
        }

        private void OnJobAvtivateButtonClickHandler()
        {
            // The button is wired only in NewState, so a job in any other state here throws
            // instead of being activated.
            if (!jobViewModel.IsNew)
                throw new Exception("cannot activate job, job is not new");

            if (jobViewModel.CanActivate())
            {
                jobViewModel.Activate();
            }
            else
            {
                // If the job cannot be activated, the popup is opened for the resource named in
                // the job's cost config.
                ShowPopup(jobViewModel.Config.Cost.resource);
            }
        }

        /// <summary>
        /// The job comes from the lambda built in SetData, and the click does nothing unless that
        /// job is in a reward state.
        /// </summary>
        private void OnCollectClickHandler(AbstractCareerJobWidget view, CareerJobViewModel job)
        {
            if (job.IsRewardState)
            {
                // The animation hook runs while the job is still in its reward state, before
                // Collect changes it.
                GiveRewardAnimated();
                job.Collect();
            }
        }

        private void OnGearClickHandler()
        {
            if (jobViewModel.CanDeliver())
            {
                jobViewModel.Deliver();
            }
            else
            {
                ShowPopup(jobViewModel.Config.WaitingCost.resource);
            }
        }

        /// <summary>
        /// Empty here; subclasses override it to play a reward effect.
        /// </summary>
        protected virtual void GiveRewardAnimated()
        {

        }

        private void OnSkipButtonClickHandler(AbstractCareerJobWidget view, CareerJobViewModel job)
        {
            if (job.IsWaiting)
            {
                if (job.CanSpeedup())
                {
                    job.Speedup();
                }
                else
                {
                    // A failed speedup always opens the popup for diamonds, whatever the job's
                    // other costs are.
                    ShowPopup(GameResourceEnum.Diamonds);
                }
            }
        }

        /// <summary>
        /// This overload names the resource by enum; the other takes a full resource config from
        /// the job's settings.
        /// </summary>
        private void ShowPopup(GameResourceEnum resEnum)
        {
            IOutOfResourcePopup popup = popupManager.Show<IOutOfResourcePopup>();
            popup.InitView(resEnum);
        }

        private void ShowPopup(FenbeVex.UserResourceEngine.Configs.GameResourceConfig resConfig)
        {
            IOutOfResourcePopup popup = popupManager.Show<IOutOfResourcePopup>();
            popup.InitView(resConfig);
        }

        private void SetupActivionButton(string text, string resourceText, Sprite resourceSprite, UnityAction callback)
        {
            button.interactable = interactable;
            // The listener is replaced each time, so the button runs only the callback for the
            // current state.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(callback);
            activateButtonLabel.text = text;
            activateButtonResourceLabel.text = resourceText;

            activateButtonResourceIcon.sprite = resourceSprite;
            button.gameObject.SetActive(true);
            // A null or empty cost text hides both the cost label and its icon, leaving only the
            // button text.
            bool hasResource = !string.IsNullOrEmpty(resourceText);
            activateButtonResourceLabel.gameObject.SetActive(hasResource);
            activateButtonResourceIcon.gameObject.SetActive(hasResource);
        }
    }
}
