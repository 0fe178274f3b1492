/*
 * Runs the on-screen side of a date. Show records the date character and the current location,
 * builds an injected RomancePinFlowController over a RomancePinWavesModel, and opens a fresh
 * traits panel on the game canvas. While the date runs, trait and date progress events from the
 * romance model send flying icons from a point above the character to a trait item or to the
 * thermometer. Each icon is held back until no popup is active. When the controller finishes,
 * Destroy disposes it, tears down the panel and unsubscribes, and then OnFinish is raised; a scene
 * load into a different location removes the panel early.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.FenbeVex.Game.RomanceSystem.Traits;
using Hollywood.Views.RomanceViews;
using Hollywood.Views.VisualEffects;
using FenbeVex.Configs;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.DynamicPins;
using FenbeVex.IoC;
using FenbeVex.LocationSystem;
using FenbeVex.ResourcesEngine;
using FenbeVex.SceneSystem;
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace FenbeVex.RomanceSystem
{
    public class DatePinsMediator : IDatePinsMediator
    {
        [Inject]
        private IContainer container = default;

        [Inject]
        private IRomanceModel romanceModel = default;

        [Inject]
        private IResourceManager resourceManager = default;

        [Inject]
        private GameCanvasView gameCanvasView = default;

        [Inject]
        private IFlyingEffect flyingEffect = default;

        [Inject]
        private GlobalViewModel globalViewModel = default;

        [Inject]
        private VisualEffectsView effectsView = default;

        [Inject]
        private LocationModel locationModel = default;

        [Inject]
        private IScenesManager scenesManager = default;

        [Inject]
        private PopUpManager popupManager = default;
        
        /// <summary>
        /// Set by Show. Its id filters trait events and sets up the pin model and the panel, and
        /// its scene object gives the start point of the effects.
        /// </summary>
        private CharacterConfig dateCharacter;

        private const string TraitsViewTemplatePath = "Hollywood/Views/RomanceViews/Traits/RomanceTraitsView";
        /// <summary>
        /// The panel created by ShowTraitsView; teardown sets it back to null, which marks the
        /// panel as already torn down.
        /// </summary>
        private RomanceTraitsView traitsView;

        public const string PinViewTemplatePath = "Hollywood/Views/RomanceViews/DatePinView";
        
        private RomanceTraitsViewController traitsViewController;

        /// <summary>
        /// Taken once in Show, so every flying effect starts from where the character stood at that
        /// moment, even if it moves later.
        /// </summary>
        private Vector3 characterPosition;
        private Dictionary<string, Vector3> traitViewsPositions;
        private RomancePinFlowController controller;

        /// <summary>
        /// Location that was current when Show ran; each scene load is compared against it.
        /// </summary>
        private string locationId;
        
        /// <summary>
        /// Maps each RomanceTraitItemView's GameObject name to its world position; it is built on
        /// the first read and reused after that. A trait id in a progress event must equal one of
        /// these names to get an effect, and two items with the same name would make Dictionary.Add
        /// throw.
        /// </summary>
        private Dictionary<string, Vector3> TraitViewsPositions
        {
            get
            {
                if (this.traitViewsPositions != null)
                {
                    return this.traitViewsPositions;
                }

                var dictionary = new Dictionary<string, Vector3>();
                var positions = this.traitsView.gameObject.GetComponentsInChildren<RomanceTraitItemView>();
                foreach (var item in positions)
                {
                    dictionary.Add(item.name, item.transform.position);
                }

                this.traitViewsPositions = dictionary;
                return dictionary;
            }
        }

        /// <summary>
        /// Finds the first RomanceThermometerView in the scene and its child Image named
        /// ThumbUpIcon, then targets a point 25 units to the right of that icon on x.
        /// </summary>
        private Vector3 CalculateThermometerPosition()
        {
            var thermo = UnityEngine.Object.FindObjectOfType<RomanceThermometerView>().transform;
            var icons = thermo.GetComponentsInChildren<Image>();

            var upIcon = icons.Find(x => x.name == "ThumbUpIcon");

            return upIcon.transform.position + new Vector3(25, 0, 0);
        }

        /// <summary>
        /// Start point for the flying effects: 550 units above the cached scene object of the date
        /// character.
        /// </summary>
        private Vector3 CalculateCharacterPosition()
        {
            var go = this.globalViewModel.quests.cachedCharacters.GetCharacterObject(this.dateCharacter);
            return go.transform.position + new Vector3(0, 550, 0);
        }

        public event Action OnFinish = delegate { };

        /// <summary>
        /// Order matters here. The location is stored before the scene listener is added, so the
        /// first scene load has something to compare against, and the controller is injected before
        /// Start is called.
        /// </summary>
        public void Show(IList<DatePinWave> waves, CharacterConfig dateCharacter)
        {
            this.dateCharacter = dateCharacter;

            this.locationId = this.locationModel.CurrentLocationId;
            this.scenesManager.OnSceneLoaded += this.OnSceneLoadedHandler;

            this.characterPosition = this.CalculateCharacterPosition();
            
            this.controller = new RomancePinFlowController();
            this.container.Inject(this.controller);

            // On finish the mediator tears itself down first and only then raises its own
            // OnFinish.
            this.controller.OnFinish += () =>
            {
                this.Destroy();
                OnFinish.Dispatch();
            };
            
            var model = new RomancePinWavesModel();
            container.Inject(model);
            model.Init(dateCharacter.id);
            this.controller.Start(model, PinViewTemplatePath);

            this.ShowTraitsView();
        }

        /// <summary>
        /// Also reached through the controller's OnFinish. If the traits teardown has already run,
        /// it returns early.
        /// </summary>
        public void Destroy()
        {
            this.controller.Dispose();

            this.DestroyTraitsView();

            this.scenesManager.OnSceneLoaded -= this.OnSceneLoadedHandler;
        }

        /// <summary>
        /// Destroys any RomanceTraitsView component already in the scene and instantiates the
        /// prefab from resources under the game canvas. It then binds a RomanceTraitsViewController
        /// to the new panel for the date character. Only after that does it subscribe to progress
        /// events, so the handlers find both the panel and its controller.
        /// </summary>
        private void ShowTraitsView()
        {
            this.traitsView = UnityEngine.Object.FindObjectOfType<RomanceTraitsView>();
            if (this.traitsView != null)
            {
                GameObject.Destroy(this.traitsView);
            }

            var prefab = this.resourceManager.Load<RomanceTraitsView>(TraitsViewTemplatePath);
            this.traitsView = GameObject.Instantiate(prefab, this.gameCanvasView.transform);


            var viewController = new RomanceTraitsViewController();
            container.Inject(viewController);
            viewController.Init(this.traitsView, dateCharacter.id);

            this.traitsViewController = viewController;

            this.romanceModel.OnTraitProgress += this.OnTraitProgressHandler;
            this.romanceModel.OnDateProgress += this.OnDateProgress;
        }

        private void DestroyTraitsView()
        {
            if (this.traitsView == null)
            {
                return;
            }

            // Unsubscribing happens at once, but the view itself is removed later. The field is
            // cleared at once, so a second call before then does nothing.
            this.romanceModel.OnTraitProgress -= this.OnTraitProgressHandler;
            this.romanceModel.OnDateProgress -= this.OnDateProgress;

            CoroutineExecutor.StartCoroutine(this.DestroyTraitsViewWithDelay());
        }

        private IEnumerator DestroyTraitsViewWithDelay()
        {
            var view = this.traitsView;
            this.traitsView = null;
            // At least 1.5 s passes before removal; while a popup is showing, the check repeats
            // every 1.5 s.
            yield return new WaitForSeconds(1.5f);

            while (this.popupManager.PopupActive)
            {
                yield return new WaitForSeconds(1.5f);
            }

            // Unity's null check skips a view that has already been destroyed.
            if (view != null)
            {
                UnityEngine.Object.Destroy(view.gameObject);
            }
        }

        /// <summary>
        /// Ignores events for other characters and for trait ids with no matching item in the
        /// panel. Otherwise it refreshes that trait in the panel at once and queues an icon that
        /// flies from the character to the item.
        /// </summary>
        private void OnTraitProgressHandler(string characterId, string traitId)
        {
            if (this.dateCharacter.id != characterId)
            {
                return;
            }

            if (!this.TraitViewsPositions.TryGetValue(traitId, out var pos))
            {
                return;
            }

            this.traitsViewController.UpdateTrait(traitId);

            CoroutineExecutor.StartCoroutine(this.AnimateTraitEffect(pos));
        }

        /// <summary>
        /// Only the sign of delta matters: -3 picks sadIcon, while 0 or 5 pick happyIcon.
        /// </summary>
        private void OnDateProgress(int points, int delta, int pinsFinished, int totalPins)
        {
            var sprite = (delta < 0) ? this.romanceModel.Config.sadIcon : this.romanceModel.Config.happyIcon;
            CoroutineExecutor.StartCoroutine(this.AnimateProgressEffect(sprite));
        }

        /// <summary>
        /// Waits 0.1 s, then checks every 0.5 s until no popup is active before it starts the icon.
        /// </summary>
        private IEnumerator AnimateTraitEffect(Vector3 pos)
        {
            yield return new WaitForSeconds(0.1f);

            while (this.popupManager.PopupActive)
            {
                yield return new WaitForSeconds(0.5f);
            }

            flyingEffect.Animate(this.characterPosition, pos, this.romanceModel.Config.traitIcon);
        }

        /// <summary>
        /// Same waiting rule as AnimateTraitEffect. The thermometer position is read only when the
        /// effect starts, so it reflects the layout at that moment.
        /// </summary>
        private IEnumerator AnimateProgressEffect(Sprite sprite)
        {
            yield return new WaitForSeconds(0.1f);

            while (this.popupManager.PopupActive)
            {
                yield return new WaitForSeconds(0.5f);
            }

            flyingEffect.Animate(this.characterPosition, this.CalculateThermometerPosition(), sprite);
        }

        /// <summary>
        /// A scene load that keeps the same location leaves the panel alone. Any other location
        /// tears down only the traits panel; the pin controller and the scene subscription stay
        /// until Destroy.
        /// </summary>
        private void OnSceneLoadedHandler(SceneSwitchParams parameters)
        {
            if (this.locationModel.CurrentLocationId == this.locationId)
            {
                return;
            }

            this.DestroyTraitsView();
        }
    }
}
