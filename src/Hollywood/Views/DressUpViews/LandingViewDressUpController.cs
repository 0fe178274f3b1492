/*
 * Glue between the landing view and game state: Init stores the view, subscribes to its start,
 * randomize and close events, loads the player character config, redraws the character, plays a
 * welcome animation and hides the world word canvas. Randomize runs clothes and color commands and
 * then redraws; Start locks and fades the view and brings the word canvas back. The public events
 * forward to the view, so Init must run before anyone subscribes.
 */
using System;
using Assets.FenbeVex.Game.GameResourceSystem.Utils;
using Hollywood.Configs;
using FenbeVex.Configs;
using FenbeVex.Game.Characters;
using FenbeVex.Game.Clothes;
using FenbeVex.Game.Events;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine;

namespace Hollywood.Views.DressUpViews
{
    public class LandingViewDressUpController : Injectable
    {
        [Inject]
        private IWearRandomClothes randomClothes;
        [Inject]
        private IResourceCommandExecutor commandExecutor;
        [Inject]
        private IEventManager eventManager;
        [Inject]
        private Config config;
        [Inject]
        private CameraView cameraView;

        private ILandingViewDressUp view;

        private CharacterConfig characterConfig;
        private GameObject wordCanvas;
        /// <summary>
        /// Animation name sent in the CharacterAnimationEvent that Init dispatches.
        /// </summary>
        private const string DefaultAnimation = "PlayerF_Anim_Welcoming";

        /// <summary>
        /// Subscribers are added straight to the view's event; if view is still null before Init,
        /// adding or removing a handler throws NullReferenceException.
        /// </summary>
        public event Action OnStartClick
        {
            add { this.view.OnStartClick += value; }
            remove { this.view.OnStartClick -= value; }
        }

        public event Action OnCustomizeClick
        {
            add { this.view.OnCustomizeClick += value; }
            remove { this.view.OnCustomizeClick -= value; }
        }

        public event Action OnSettingsButtonClick
        {
            add { this.view.OnSettingsClick += value; }
            remove { this.view.OnSettingsClick -= value; }
        }

        public bool Interactable
        {
            get
            {
                return this.view.Interactable;
            }

            set
            {
                this.view.Interactable = value;
            }
        }

        public void Init(ILandingViewDressUp view)
        {
            this.view = view;

            view.OnClose += Dispose;
            view.OnStartClick += OnStartClickHandler;
            view.OnRandomizeClick += OnRandomizeClickedHandler;
            // The character config is looked up by a fixed id; the randomize handler later reads
            // its mandatory slots.
            characterConfig = config.Characters.GetCharacterConfig("CharacterData_PlayerF");

            UpdateCharacterView();

            var ev = new CharacterAnimationEvent();
            ev.character = characterConfig;
            ev.anim = DefaultAnimation;
            eventManager.Dispatch(ev);

            // GameObject.Find returns only an active object named WordCanvas; if none is found,
            // the show and hide steps are skipped.
            wordCanvas = GameObject.Find("WordCanvas");
            if (wordCanvas != null)
            {
                wordCanvas.SetActive(false);
            }
        }

        /// <summary>
        /// Runs from the view's OnClose and removes the same three handlers Init added, so a
        /// destroyed view no longer calls into this controller.
        /// </summary>
        private void Dispose()
        {
            view.OnClose -= Dispose;
            view.OnStartClick -= OnStartClickHandler;
            view.OnRandomizeClick -= OnRandomizeClickedHandler;
        }

        private void UpdateCharacterView()
        {
            view.UpdateCharacter();
        }

        /// <summary>
        /// Random clothes cover the config's mandatory slots. Items and colors become lists of
        /// their names, and the redraw comes after both set commands have run.
        /// </summary>
        private void OnRandomizeClickedHandler()
        {
            var rndClothes = this.randomClothes.GetRandomClothes(characterConfig.MandatorySlots);
            var rndColors = this.randomClothes.GetRandomColors();
            var clothesIds = rndClothes.Select(x => x.name).ToList();
            var colorsIds = rndColors.Select(x => x.name).ToList();

            this.commandExecutor.Execute(new SetClothesCommand(characterConfig, clothesIds));
            this.commandExecutor.Execute(new SetColorsCommand(characterConfig, colorsIds));
            UpdateCharacterView();
        }

        /// <summary>
        /// The view's start event also reaches outside subscribers added through OnStartClick; this
        /// handler only locks the buttons, fades the view and restores the word canvas.
        /// </summary>
        private void OnStartClickHandler()
        {
            view.Interactable = false;
            view.FadeOut();

            if (wordCanvas != null)
            {
                wordCanvas.SetActive(true);
            }
        }
    }
}
