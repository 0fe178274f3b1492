/*
 * Unity view of a single pin. Clicks on both the open and the closed button are forwarded to
 * OnClick. It shows a title, an action text, the taps left, a free-form value string and a
 * progress slider, and fires animation triggers on the Animator. rewardType, title and actions are
 * set in the inspector and read by CashPinGroup when it builds the pin.
 */
using FenbeVex.IoC;
using FenbeVex.UI;
using FenbeVex.Utilities;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.QuestsViews.CashQuest
{
    public class CashPinView : MonoBehaviour, IPinView, Injectable
    {
        [Header("UI")]
        [SerializeField]
        private Button openButton;
        [SerializeField]
        private Button closedButton;
        [SerializeField]
        private Slider progressBar;
        [SerializeField]
        private StandardText titleText;
        [SerializeField]
        private StandardText actionText;
        [SerializeField]
        private StandardText amountText;
        [SerializeField]
        private StandardText valueText;



        [Header("Parameters")]
        public CashQuestRewardType rewardType;
        public string title;
        /// <summary>
        /// These become the storage's ActionTexts, and their order sets the rotation after each
        /// cooldown.
        /// </summary>
        public string[] actions;


        private int progress;
        private int maxClicks;


        public string Name => this.name;

        /// <summary>
        /// Setting either MaxClicks or Progress recomputes the slider.
        /// </summary>
        public int MaxClicks
        {
            get { return maxClicks; }
            set
            {
                maxClicks = value;
                UpdateProgress();
            }
        }

        public int Progress
        {
            get { return progress; }
            set
            {
                progress = value;
                UpdateProgress();
            }
        }

        public string ActionText
        {
            get { return actionText.TextKey; }
            set { actionText.TextKey = value; }
        }

        public string Value
        {
            get { return valueText.text; }
            set { valueText.text = value; }
        }

        public int EnergyLeft
        {
            get { return int.Parse(amountText.text); }
            // Zero or fewer taps shows an empty label.
            set { amountText.text = value <= 0 ? string.Empty : value.ToString(); }
        }

        public event Action OnClick;


        private void Awake()
        {
            openButton.onClick.AddListener(OnClickHandler);
            closedButton.onClick.AddListener(OnClickHandler);
            // The title is applied only once, in Awake.
            titleText.TextKey = title;
        }

        public void SetAnimationTrigger(string trigger)
        {
            // Needs an Animator on the same GameObject.
            Animator animator = GetComponent<Animator>();
            animator.SetTrigger(trigger);
        }

        private void OnClickHandler()
        {
            this.OnClick.Dispatch();
        }

        private void UpdateProgress()
        {
            // Example: progress 2 of 5 gives a slider value of 0.4.
            this.progressBar.value = (float)this.progress / (float)this.maxClicks;
        }
    }
}
