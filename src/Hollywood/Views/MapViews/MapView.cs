/*
 * Shows the world map as a scrollable popup of location pins. Init first sizes the scroll content
 * to the scaled background. It then initializes every child LocationPinView and listens for pins
 * that become LockedSelected, so that only one pin stays in that state. The map hides itself when
 * the close button is pressed or a scene starts loading. Once the show finishes, it scrolls to the
 * pin where the player currently is. Uninit clears the global map-shown flag and undoes the
 * close-button and scene-loading subscriptions.
 */
using FenbeVex.Game.ApplicationModels;
using FenbeVex.IoC;
using FenbeVex.LocationSystem;
using FenbeVex.MapSystem;
using FenbeVex.SceneSystem;
using FenbeVex.UI;
using FenbeVex.Utilities;
using Hollywood.Views.LocationSystem;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.MapViews
{
    public class MapView : PopupView
    {
        [SerializeField] private RectTransform content;
        [SerializeField] private ScrollRect scrollRect;
        [SerializeField] private GameObject mapBackground;
        [SerializeField] private Button closeButton;

        [Inject] private IScenesManager scenesManager;
        [Inject] GlobalViewModel globalViewModel;

        public LocationPinView[] Locations => locations;

        LocationPinView[] locations;

        public override void Init()
        {
            // Sizing the content before base.Init gives it its full map size before the base popup
            // is initialized.
            ResetContent();
            base.Init();

            locations = GetComponentsInChildren<LocationPinView>();
            locations.ForEach(x =>
            {
                x.Init();
                x.LockedSelected += LocationPinSelected;
            });

            scenesManager.OnStartedLoadingScene += SceneEventHandler;
            closeButton.onClick.AddListener(Hide);
        }

        protected override void ShowComplete()
        {
            base.ShowComplete();
            ScrollToPin();
        }

        /// <summary>
        /// Any other pin still in LockedSelected drops back to Locked; the pin that was just
        /// selected keeps its state.
        /// </summary>
        void LocationPinSelected(LocationPinView pin)
        {
            locations.ForEach(x =>
            {
                if (x != pin)
                {
                    if (x.CurrentState == PinState.LockedSelected)
                    {
                        x.CurrentState = PinState.Locked;
                    }
                }
            });
        }

        void ScrollToPin()
        {
            // Pins are looked up again here rather than taken from the cached array. If no pin
            // reports IsAtLocation, the view does not scroll.
            LocationPinView[] pins = GetComponentsInChildren<LocationPinView>();
            LocationPinView atPin = pins.Find(x => x.IsAtLocation);
            if (atPin)
            {
                SnapTo(atPin.transform as RectTransform);
            }
        }

        public void SnapTo(RectTransform target)
        {
            // Forces a layout pass so that target and content positions and rects are current
            // before they are measured.
            Canvas.ForceUpdateCanvases();

            Vector2 viewportLocalPosition = scrollRect.transform.InverseTransformPoint(target.position);
            Vector2 contentLocalposition = scrollRect.transform.InverseTransformPoint(content.position);

            // diff is how far the content origin sits from the target in the scroll rect's local
            // space. Using it as the anchored position brings the target to that space's origin.
            Vector2 diff = contentLocalposition - viewportLocalPosition;
            float height = scrollRect.viewport.rect.height;
            float width = scrollRect.viewport.rect.width;

            float contentHeight = content.rect.height;
            float contentWidth = content.rect.width;

            // The limits keep the viewport inside the content. For example, with an 800x600
            // viewport and 3000x1500 content, x is clamped to the range -2600 to -400 and y to the
            // range 300 to 1200.
            float ymax = height / 2;
            float ymin = contentHeight - height / 2;

            float xmin = -1 * (width / 2);
            float xmax = -1 * (contentWidth - width / 2);

            // Mathf.Clamp takes the minimum first, so xmax (-2600 in the example) is the lower
            // bound and xmin (-400) the upper bound.
            float x = Mathf.Clamp(diff.x, xmax, xmin);
            float y = Mathf.Clamp(diff.y, ymax, ymin);
            content.anchoredPosition = new Vector2(x, y);
        }

        void SceneEventHandler(string sceneName)
        {
            Hide();
        }

        public override void Uninit()
        {
            globalViewModel.GlobalMapShown = false;
            closeButton.onClick.RemoveAllListeners();
            scenesManager.OnStartedLoadingScene -= SceneEventHandler;
        }

        /// <summary>
        /// Content size is the background's size multiplied by its scale. For example, 2000x1000 at
        /// a scale of 1.5 gives 3000x1500, anchored at (-1500, 750), which places the map's centre
        /// at the content anchor.
        /// </summary>
        internal void ResetContent()
        {
            var mapTransform = mapBackground.transform as RectTransform;
            Vector2 mapSize = new Vector2(mapTransform.sizeDelta.x * mapTransform.localScale.x, mapTransform.sizeDelta.y * mapTransform.localScale.y);

            Vector3 position = new Vector3(-1 * mapSize.x / 2, mapSize.y / 2);
            content.sizeDelta = mapSize;
            content.anchoredPosition = position;
        }
    }
}
