/*
 * Landing popup for the dress-up screen that shows a generated character and four buttons. Init
 * wires each button to an event, builds the character from its config under a placeholder,
 * prepares its animation component and fades the backgrounds in. The controller drives it through
 * the interface: it calls UpdateCharacter after clothes change and FadeOut when starting.
 * Destroying the popup raises OnClose, which lets the controller drop its handlers.
 */
using System;
using System.Collections.Generic;
using Hollywood.Configs;
using FenbeVex.Configs;
using FenbeVex.Game.Characters;
using FenbeVex.IoC;
using FenbeVex.ResourcesEngine;
using FenbeVex.UI;
using FenbeVex.Utilities;
using FenbeVex.Utilities.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.DressUpViews
{
    public class LandingViewDressUp : PopupView, ILandingViewDressUp
    {
        [Header("Character")]
        [SerializeField]
        private Transform characterPlaceholder;
        [SerializeField]
        private CharacterConfig characterConfig;

        [Header("Buttons")]
        [SerializeField]
        private Button startGameButton;
        [SerializeField]
        private Button customizeButton;
        [SerializeField]
        private Button randomizeButton;
        [SerializeField]
        private Button settingsButton;

        [Header("BackgroundTransforms")]
        [SerializeField]
        private Transform[] backgrounds;

        /// <summary>
        /// Seconds passed to the fade-out extension in FadeOut; the inspector limits it to 0
        /// through 5.
        /// </summary>
        [Range(0, 5)]
        public float fadeOutTime = 1.0f;

        [Inject]
        private IDressUpHelper dressUpHelper;
        [Inject]
        private IResourceManager resManager;
        [Inject]
        private ITween tween;

        private CharacterView characterView;

        /// <summary>
        /// The getter reports true only when all four buttons carry the system tag. The setter tags
        /// each button's children through ForAllChildren.
        /// </summary>
        public override bool AlwaysClickablePopup
        {
            get
            {
                return startGameButton.tag == SYSTEM_TAG && customizeButton.tag == SYSTEM_TAG && randomizeButton.tag == SYSTEM_TAG && settingsButton.tag == SYSTEM_TAG;
            }

            set
            {
                startGameButton.transform.ForAllChildren(x => x.tag = SYSTEM_TAG);
                customizeButton.transform.ForAllChildren(x => x.tag = SYSTEM_TAG);
                randomizeButton.transform.ForAllChildren(x => x.tag = SYSTEM_TAG);
                settingsButton.transform.ForAllChildren(x => x.tag = SYSTEM_TAG);
            }
        }

        /// <summary>
        /// Reads true only if all four buttons are interactable; setting it changes all four at
        /// once.
        /// </summary>
        public bool Interactable
        {
            get
            {
                return startGameButton.interactable && customizeButton.interactable && randomizeButton.interactable && settingsButton.interactable;
            }

            set
            {
                startGameButton.interactable = value;
                customizeButton.interactable = value;
                randomizeButton.interactable = value;
                settingsButton.interactable = value;
            }
        }

        public event Action OnStartClick;
        public event Action OnCustomizeClick;
        public event Action OnRandomizeClick;
        public event Action OnSettingsClick;
        public event Action OnClose;

        /// <summary>
        /// Button listeners are added here, so calling Init twice would make every click raise its
        /// event twice.
        /// </summary>
        public override void Init()
        {
            base.Init();

            startGameButton.onClick.AddListener(() => OnClick());
            customizeButton.onClick.AddListener(() => OnCustomizeClick.Dispatch());
            randomizeButton.onClick.AddListener(() => OnRandomizeClick.Dispatch());
            settingsButton.onClick.AddListener(() => OnSettingsClick.Dispatch());
            
            
            var factory = new CharacterFactory(resManager, dressUpHelper);
            var newCharacter = factory.CreateCharacter(characterConfig);
            
            // Passing false keeps the character's local position, rotation and scale, so it sits
            // relative to the placeholder rather than keeping its world pose.
            newCharacter.transform.SetParent(characterPlaceholder, false);
            characterView = newCharacter;

            // The animation component is injected and initialised before its Character is
            // assigned, so the setter can use the injected services.
            var animationComp = newCharacter.GetComponentInChildren<CharacterAnimationView>();
            animationComp.InjectMono();
            animationComp.Init();
            animationComp.Character = characterConfig;

            FadeIn();
        }

        /// <summary>
        /// Turns off any AudioListener under this popup, then raises OnStartClick to its
        /// subscribers.
        /// </summary>
        public override void OnClick()
        {
            var listener = GetComponentInChildren<AudioListener>();
            if (listener != null)
            {
                listener.enabled = false;
            }

            OnStartClick.Dispatch();
        }

        /// <summary>
        /// Tweens each background from fully transparent up to the alpha it was authored with, and
        /// runs all tasks together in one tween call.
        /// </summary>
        private void FadeIn()
        {
            var tasks = new List<TweenTask>();

            foreach (var background in backgrounds)
            {
                TweenTask task = null;
                var img = background.GetComponent<Image>();
                // Backgrounds without an Image fade up to 1; an Image with alpha 0.6 fades from 0
                // to 0.6, so its look after the fade matches the scene setup.
                var alphaEnd = 1f;
                if (img != null)
                {
                    alphaEnd = img.color.a;
                }

                background.ColorTask(0, alphaEnd, out task);
                if (task != null)
                {
                    tasks.AddRange(new TweenTask[] { task });
                }
            }

            tween.Move(tasks.ToArray(), 1, TweenType.easeOutCubic);
        }

        /// <summary>
        /// OnClose is raised after base cleanup; the controller uses it to unsubscribe from this
        /// view.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            OnClose.Dispatch();
        }

        /// <summary>
        /// Re-applies the current outfit to the existing character instead of building a new one.
        /// </summary>
        public void UpdateCharacter()
        {
            dressUpHelper.DressUpCharacter(characterView);

            var canvas = this.GetComponent<Canvas>();

            if (canvas != null)
            {
                // With overrideSorting on, this canvas uses its own sorting order rather than its
                // parent canvas's.
                canvas.overrideSorting = true;
            }
        }

        public void FadeOut()
        {
            // deactivate the buttons immediately to avoid misclicks
            startGameButton.gameObject.SetActive(false);
            customizeButton.gameObject.SetActive(false);
            randomizeButton.gameObject.SetActive(false);
            settingsButton.gameObject.SetActive(false);

            // Calls the overload that takes a duration, with fadeOutTime as the fade length.
            this.FadeOut(fadeOutTime);
        }
    }
}
