/*
 * Puts a career access point pin in the room, for one career type. Init creates an in-game button
 * from a prefab and a CareerViewModel for that career. A click opens CareerJobsView with that view
 * model, except in Decoration mode, which uses the base handler, and during the career tutorial,
 * when it is blocked for a short time after Init or for careers not yet available. When the pin
 * itself is not visible, the in-game button and a highlight for collectable jobs appear in its
 * place. Job events refresh this. OnDestroy unsubscribes from the view model and disposes it.
 */
using FenbeVex.Game.CareerSystem;
using FenbeVex.IoC;
using FenbeVex.ResourcesEngine;
using FenbeVex.SceneSystem;
using FenbeVex.UI;
using FenbeVex.Utilities;
using Hollywood.Views.CareerViews;

using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.PlayerImageViews
{
    public class CareerAccessPointPin : PlayerImagePin
    {
        [SerializeField] CareerType careerType;
        [SerializeField] GameObject pinPrefabInGame;

        [Inject] private PopUpManager popupManager;
        [Inject] private IResourceManager resourceManager;
        [Inject] private IScenesManager scenesManager;
        [Inject] private ICareerTutorialHelper tutorialHelper;
        [Inject] private ITimeProvider timeProvider;

        public CareerType CareerType => careerType;

        private PlayerImagePinNewItemsView highlightPin;
        private Button pinInGameButton;
        private CareerViewModel viewModel;
        private int tutorialHelperInitAt;
        /// <summary>
        /// The delay is measured in timeProvider.Timestamp units. For example, with an Init at 100,
        /// clicks from 100 to 102 are ignored and a click at 103 goes through.
        /// </summary>
        private const int tutorialHelperDelay = 2;

        public override void Init()
        {
            // The button and the view model are created before base.Init, and both
            // CreateHighlightView and the Visible setter dereference them.
            GameObject pinObject = Instantiate(pinPrefabInGame, transform, false);
            pinInGameButton = pinObject.As<Button>();
            pinInGameButton.onClick.AddListener(HandleButtonClick);

            viewModel = new CareerViewModel(careerType);
            viewModel.Inject();
            viewModel.Init();

            viewModel.OnJobReadyToCollect += HandleJobReadyToCollect;
            viewModel.OnJobComplete += HandleJobComplete;

            tutorialHelperInitAt = timeProvider.Timestamp;

            base.Init();
        }

        protected override void CreateHighlightView()
        {
            base.CreateHighlightView();
            // The highlight is parented to the in-game button and starts hidden.
            highlightPin = resourceManager.LoadAndInstantiate<PlayerImagePinNewItemsView>(pinInGameButton.gameObject.transform, false);
            var offset = highlightPin.transform.position;
            // Moves the highlight 10 units right and 10 units down in world space. The
            // two-argument Vector3 also sets z to 0.
            highlightPin.transform.position = new Vector3(offset.x + 10, highlightPin.transform.position.y - 10);
            highlightPin.gameObject.SetActive(false);
        }

        public override bool Visible
        {
            set
            {
                base.Visible = value;

                // The in-game button shows only while the pin is hidden and a config exists.
                pinInGameButton.gameObject.SetActive(!value && CurrentConfig != null);

                // Until the view model is ready, the highlight keeps whatever state it had.
                if (!viewModel.Ready)
                {
                    return;
                }

                highlightPin.gameObject.SetActive(!value
                    && viewModel.HasJobsOrTrainingsReadyToCollect);
            }
        }

        protected override void HandleButtonClick() 
        {
            if (scenesManager.CurrentSceneMode == SceneMode.Decoration)
            {
                base.HandleButtonClick();
                return;
            }

            if (tutorialHelper.IsActive())
            {
                // The check is inclusive, so the whole delay window, including its last timestamp,
                // is blocked.
                if (tutorialHelperInitAt + tutorialHelperDelay >= timeProvider.Timestamp)
                {
                    return;
                }

                if (!tutorialHelper.IsCareerAccessPointAvailable(careerType))
                {
                    return;
                }
            }

            var view = popupManager.Show<CareerJobsView>(null, true, false, false, true);
            view.Init(viewModel);
        }

        protected override PlayerImageItemView GetImageView(Transform parent)
        {
            // The image view is loaded by type and cast; if the loaded object is not a
            // PlayerImageItemView, the cast gives null.
            return resourceManager.LoadAndInstantiate(typeof(CareerItemView), parent, out _) as PlayerImageItemView;
        }

        void HandleJobReadyToCollect(CareerJobViewModel obj)
        {
            // Outside Decoration mode this sets Visible to false, which reveals the in-game button
            // and the ready-job highlight.
            Visible = scenesManager.CurrentSceneMode == SceneMode.Decoration;
        }

        void HandleJobComplete(CareerJobModel obj)
        {
            Visible = scenesManager.CurrentSceneMode == SceneMode.Decoration;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (pinInGameButton != null)
            {
                pinInGameButton.onClick.RemoveAllListeners();
            }

            // Unsubscribes before disposing so the view model holds no handlers into this
            // destroyed pin.
            if (viewModel != null)
            {
                viewModel.OnJobComplete -= HandleJobComplete;
                viewModel.OnJobReadyToCollect -= HandleJobReadyToCollect;
                viewModel.Dispose();
            }
        }
    }
}
