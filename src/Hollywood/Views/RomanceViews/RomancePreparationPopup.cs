/*
 * Popup that shows a title and description, and optionally a bonus thermometer, then raises
 * startEvent and hides itself when the start button is pressed. Init hides the thermometer and
 * wires the button. SetBonusData therefore has to run after Init for the thermometer to stay
 * visible. OnDestroy removes the listener again.
 */
using System;
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.RomanceViews
{
    public class RomancePreparationPopup : PopupView, IRomancePreparationPopup
    {
        [SerializeField]
        private StandardText titleText;
        [SerializeField]
        private StandardText descriptionText;
        [SerializeField]
        private Button startButton;
        [SerializeField]
        private GameObject thermometerPanel;
        [SerializeField]
        private Slider thermometerSlider;

        public event Action startEvent;

        public override void Init()
        {
            base.Init();
            thermometerPanel.gameObject.SetActive(false);
            startButton.onClick.AddListener(StartButtonClicked);
        }

        protected override void OnDestroy()
        {
            startButton.onClick.RemoveAllListeners();
            base.OnDestroy();
        }

        public void SetData(string title, string description)
        {
            titleText.text = title;
            descriptionText.text = description;
        }

        /// <summary>
        /// Shows the thermometer panel that Init hid and sets the slider to progress as given, so
        /// the value must already be in the slider's own range.
        /// </summary>
        public void SetBonusData(float progress)
        {
            thermometerPanel.gameObject.SetActive(true);
            thermometerSlider.value = progress;
        }

        private void StartButtonClicked()
        {
            // Listeners run before Hide, so a handler still finds the popup open.
            startEvent.Dispatch();
            Hide();
        }
    }
}
