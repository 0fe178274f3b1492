/*
 * Holds the UI for one farm pin and turns its four button clicks into the view's events.
 * Write-only properties push text, sprites, visibility and animator states into the serialized UI
 * elements. Start calls Init, which attaches one click handler to each button, and OnDestroy
 * clears those buttons' listeners before base teardown. Each handler forwards its click through
 * Dispatch on the matching event. The State setter and PlayAnimation both play an Animator state
 * by name. SetTimer updates the progress slider and the countdown text together.
 */
using System;
using Hollywood.Views.FarmViews;
using FenbeVex.IoC.MCVS;
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace FenbeVex.FarmSystem
{
    public class FarmPinView : View, IFarmPinView
    {
        [SerializeField]
        private ExtendedButton openCloseButton;
        [SerializeField]
        private ExtendedButton startButton;
        [SerializeField]
        private ExtendedButton skipButton;
        [SerializeField]
        private ExtendedButton collectButton;
        [SerializeField]
        private Image backgroundImage;
        [SerializeField]
        private Image startCostImage;
        [SerializeField]
        private StandardText startCostText;
        [SerializeField]
        private Image startButtonCostImage;
        [SerializeField]
        private StandardText startButtonCostText;
        [SerializeField]
        private Image skipButtonCostImage;
        [SerializeField]
        private StandardText skipButtonCostText;
        [SerializeField]
        private StandardText timerText;
        [SerializeField]
        private StandardText idleTimerText;
        [SerializeField]
        private Slider slider;
        [SerializeField]
        private StandardText titleText;
        [SerializeField]
        private Animator animator;

        public event Action onOpenCloseClick;

        public event Action onStartClick;

        public event Action onSkipClick;

        public event Action onCollectClick;

        public string IdleTimerText
        {
            set
            {
                idleTimerText.text = value;
            }
        }

        /// <summary>
        /// Plays the named Animator state at once, the same as PlayAnimation.
        /// </summary>
        public string State
        {
            set
            {
                animator.Play(value);
            }
        }

        public Sprite StartCostSprite
        {
            set
            {
                startCostImage.sprite = value;
            }
        }

        public string StartCostText
        {
            set
            {
                startCostText.text = value;
            }
        }

        public Sprite StartButtonCostSprite
        {
            set
            {
                startButtonCostImage.sprite = value;
            }
        }

        public string StartButtonCostText
        {
            set
            {
                startButtonCostText.text = value;
            }
        }

        public Sprite SkipButtonCostSprite
        {
            set
            {
                skipButtonCostImage.sprite = value;
            }
        }

        public string SkipButtonCostText
        {
            set
            {
                skipButtonCostText.text = value;
            }
        }

        public Sprite BackgroundSprite
        {
            set
            {
            }
        }

        public string TitleText
        {
            set
            {
                titleText.text = value;
            }
        }

        /// <summary>
        /// SetActive(false) disables the whole pin GameObject, buttons included, so no click events
        /// arrive while it is hidden.
        /// </summary>
        public bool IsVisible
        {
            set
            {
                gameObject.SetActive(value);
            }
        }

        /// <summary>
        /// Reads the GameObject name, so it follows renames made in the scene or at runtime.
        /// </summary>
        public string Name
        {
            get
            {
                return base.gameObject.name;
            }
        }

        /// <summary>
        /// Init runs from Start, so the button listeners are attached before the first frame update
        /// of this component.
        /// </summary>
        private void Start()
        {
            Init();
        }

        public override void Init()
        {
            base.Init();

            // Each listener wraps a private handler that only forwards to the public event, so
            // subscribers never touch the buttons themselves.
            openCloseButton.onClick.AddListener(new UnityAction(OpenCloseButtonClickHandler));
            startButton.onClick.AddListener(new UnityAction(StartButtonClickHandler));
            skipButton.onClick.AddListener(new UnityAction(SkipButtonClickHandler));
            collectButton.onClick.AddListener(new UnityAction(CollectButtonClickHandler));
        }

        /// <summary>
        /// RemoveAllListeners clears every listener on these four buttons, including any added
        /// outside this class, before the base view is torn down.
        /// </summary>
        protected override void OnDestroy()
        {
            openCloseButton.onClick.RemoveAllListeners();
            startButton.onClick.RemoveAllListeners();
            skipButton.onClick.RemoveAllListeners();
            collectButton.onClick.RemoveAllListeners();
            base.OnDestroy();
        }

        public void PlayAnimation(string value)
        {
            animator.Play(value);
        }

        /// <summary>
        /// Progress goes straight into slider.value, which Unity clamps to the slider's min and
        /// max; with a 0 to 1 slider, 0.25 fills a quarter.
        /// </summary>
        public void SetTimer(float progress, string time)
        {
            slider.value = progress;
            timerText.text = time;
        }

        /// <summary>
        /// Click handlers hand off through the Dispatch extension on each event.
        /// </summary>
        private void OpenCloseButtonClickHandler()
        {
            onOpenCloseClick.Dispatch();
        }

        private void StartButtonClickHandler()
        {
            onStartClick.Dispatch();
        }

        private void SkipButtonClickHandler()
        {
            onSkipClick.Dispatch();
        }

        private void CollectButtonClickHandler()
        {
            onCollectClick.Dispatch();
        }
    }
}
