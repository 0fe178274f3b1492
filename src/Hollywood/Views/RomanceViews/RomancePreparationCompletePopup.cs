/*
 * Popup that shows a title and description, plays its show animation and closes itself through
 * HideComplete when that animation finishes. The thermometer panel stays hidden unless
 * SetBonusData is called.
 */
using FenbeVex.UI;
using UnityEngine;

namespace Hollywood.Views.RomanceViews
{
    public class RomancePreparationCompletePopup : PopupView, IRomancePreparationCompletePopup
    {
        [SerializeField] StandardText titleText;
        [SerializeField] StandardText descriptionText;
        [SerializeField] GameObject thermometerPanel;
        [SerializeField] UnityEngine.UI.Slider thermometerSlider;
        [SerializeField] AnimatedView animatedView;

        public override void Init()
        {
			base.Init();
            thermometerPanel.gameObject.SetActive(false);
        }

        public void SetData(string title, string description)
        {
            titleText.text = title;
            descriptionText.text = description;

            animatedView.onFinish += OnAnimationFinishedHandler;
            animatedView.playShowAnimation();
        }

        public void SetBonusData(float progress)
        {
            thermometerPanel.gameObject.SetActive(true);
            thermometerSlider.value = progress;
        }

        protected void OnAnimationFinishedHandler()
        {
            // Unsubscribing first means the handler does not stay attached to the animated view
            // after the popup completes.
            animatedView.onFinish -= OnAnimationFinishedHandler;
            HideComplete();
        }
    }
}
