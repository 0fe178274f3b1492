/*
 * A loading screen for asset bundles: it shows state, version, download and progress text, moves a
 * progress slider, and adds one row per bundle from a prefab. Init0 should run first, because it
 * resets the labels and slider and starts the animated dots that stay in progressText until the
 * view is destroyed. StartLoading and StartUpdating show the loading elements, FinishLoading
 * brings the bundle rows back, and Hide or FadeOut end the screen. The start, continue, update,
 * clean-cache and start-game buttons are public so other code can attach handlers, and OnDestroy
 * removes those handlers.
 */
using UnityEngine;
using System.Collections;
using FenbeVex.Utilities;
using UnityEngine.UI;
using FenbeVex.UI;

namespace FenbeVex.AssetLoadingSystem
{
    public class AssetLoadingView : UIView
    {
        [SerializeField] private Transform backgroundPanel;
        [SerializeField]private StandardText debugText;
        [SerializeField]private Slider slider;

        [SerializeField]public Button startLoading;
        [SerializeField]public Button continueButton;
        [SerializeField]public Button updateButton;
        [SerializeField]public Button cleanCacheButton;
        [SerializeField]public Button startGameButton;

        [SerializeField]private Transform assetBundleViewsPanel;
        [SerializeField]private GameObject assetBundleViewPrefab;
        [SerializeField]private Transform controllPanel;

        [SerializeField]private StandardText stateText1;
        [SerializeField]private StandardText stateText2;
        [SerializeField]private StandardText downloadText;
        [SerializeField]private StandardText occulpiedText;
        [SerializeField]private StandardText progressText;
        [SerializeField]private StandardText versionText;

        [Range(0, 5)]
        public float fadeOutTime = 1.5f;

        public StandardText tipText;

        /// <summary>
        /// Step of the dot animation, cycling 0, 1, 2 to show one, two or three dots.
        /// </summary>
        private int loadingNumber = 0;

        public void Init0()
        {
            this.As<RectTransform>().anchoredPosition = Vector2.zero;
            SetStateText1("-", Color.gray);
            SetStateText2("-", Color.gray);
            versionText.text = Application.version;
            ClearDebugText();
            // The coroutine starts a new copy of itself each pass, so calling Init0 twice would
            // run two dot animations at once.
            StartCoroutine(UpdateLoadingText());
            slider.value = 0;

            tipText.text = string.Empty;
            downloadText.text = string.Empty;
        }

        private IEnumerator UpdateLoadingText()
        {
            yield return new WaitForSeconds(0.25f);

            // The component may have been destroyed during the wait; Unity's == reports a
            // destroyed object as null, so the chain stops here.
            if (this == null)
                yield break;

            switch (loadingNumber)
            {
                case 0:
                    progressText.text = ".  ";
                    break;
                case 1:
                    progressText.text = ".. ";
                    break;
                case 2:
                    progressText.text = "...";
                    break;
            }

            // Wraps after 2, for example 2 becomes 3 and then 0, so the text cycles ".  ", ".. ",
            // "..." every 0.25 seconds.
            loadingNumber++;
            if (loadingNumber > 2)
                loadingNumber = 0;

            // Repeats by starting a fresh coroutine rather than looping inside this one.
            StartCoroutine(UpdateLoadingText());
        }

        public AssetBundleView AddAssetBundleView()
        {
            // Passing false for worldPositionStays makes the copy take the panel's local layout,
            // not keep its world position.
            GameObject assetBundleViewGameObject = Instantiate(assetBundleViewPrefab, assetBundleViewsPanel, false);
            return assetBundleViewGameObject.GetComponent<AssetBundleView>();
        }

        public void AddDebugText(string value)
        {
            // Appends with a " - " separator, so the first entry after ClearDebugText reads " -
            // value".
            debugText.text = debugText.text + " - " + value;
        }

        public void ClearDebugText()
        {
            debugText.text = string.Empty;
        }

        public void SetOccupiedSlider(string text)
        {
            occulpiedText.text = text;
        }

        public void SetSlider(float value)
        {
            // Keeps the slider in 0..1, for example 1.3 becomes 1 and -0.2 becomes 0.
            value = Mathf.Clamp(value, 0, 1);
            slider.value = value;
        }

        public void SetDownloadText(string value)
        {
            downloadText.text = value;
        }

        public void SetStateText1(string text, Color color)
        {
            // The state labels may be unassigned, in which case these calls do nothing.
            if (stateText1 != null)
            {
                stateText1.text = text;
                stateText1.color = color;
            }
        }

        public void SetStateText2(string text, Color color)
        {
            if (stateText2 != null)
            {
                stateText2.text = text;
                stateText2.color = color;
            }
        }

        /// <summary>
        /// Hiding destroys the whole view, so it must be built again to show it again.
        /// </summary>
        public override void Hide()
        {
            ActivateControlPanel(false);
            Destroy(gameObject);
        }

        public void FadeOut()
        {
            ActivateControlPanel(false);
            // Uses the inspector duration, which the Range attribute keeps between 0 and 5
            // seconds.
            base.FadeOut(fadeOutTime);
        }

        public void StartLoading()
        {
            SetSlider(0);
            SetDownloadText("The Game is being loaded...");
            slider.gameObject.SetActive(true);
            backgroundPanel.gameObject.SetActive(true);
            downloadText.gameObject.SetActive(true);
            slider.gameObject.SetActive(true);
            versionText.gameObject.SetActive(true);
        }

        public void StartUpdating()
        {
            StartLoading();
            assetBundleViewsPanel.gameObject.SetActive(false);
            // Old bundle rows are removed here, so rows added after this call start from an empty
            // panel.
            assetBundleViewsPanel.RemoveChildren();
        }

        public void FinishLoading()
        {
            if (slider != null)
            {
                // Only the version label and the bundle row panel change here; the slider and
                // download text stay as StartLoading left them.
                versionText.gameObject.SetActive(false);
                assetBundleViewsPanel.gameObject.SetActive(true);
            }
        }

        public void ActivateControlPanel(bool value)
        {
            controllPanel.gameObject.SetActive(value);
            debugText.gameObject.SetActive(value);
        }

        protected override void OnDestroy()
        {
            // Removes the handlers other code attached to the public buttons so they do not
            // outlive the view, then removes the child objects.
            updateButton.onClick.RemoveAllListeners();
            cleanCacheButton.onClick.RemoveAllListeners();
            continueButton.onClick.RemoveAllListeners();
            startLoading.onClick.RemoveAllListeners();
            startGameButton.onClick.RemoveAllListeners();
            gameObject.RemoveChildren();
        }
    }
}
