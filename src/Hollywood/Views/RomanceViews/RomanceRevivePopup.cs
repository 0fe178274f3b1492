/*
 * Popup that shows a revive sprite, amount and info text, and forwards each of its two button
 * presses as a separate event. It never hides itself, so listeners decide what follows. Button
 * listeners are added in Awake and removed in OnDestroy.
 */
using System;
using FenbeVex.RomanceSystem;
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.RomanceViews
{
    public class RomanceRevivePopup : PopupView, IRomanceRevivePopup
    {
        [SerializeField]
        private ExtendedButton cancelButton;
        [SerializeField]
        private ExtendedButton reviveButton;
        [SerializeField]
        private Image reviveImage;
        [SerializeField]
        private StandardText reviveAmountText;
        [SerializeField]
        private StandardText reviveInfoText;

        public event Action reviveButtonEvent;
        public event Action cancelButtonEvent;

        private void Awake()
        {
            reviveButton.onClick.AddListener(ReviveButtonClickHandler);
            cancelButton.onClick.AddListener(CancelButtonClickHandler);
        }

        protected override void OnDestroy()
        {
            reviveButton.onClick.RemoveAllListeners();
            cancelButton.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// All three fields are copied as given. reviveAmount already arrives as a string, so any
        /// number formatting happens in whatever builds viewData.
        /// </summary>
        public void SetData(RomanceCharacterReviveViewData viewData)
        {
            reviveImage.sprite = viewData.reviveSprite;
            reviveAmountText.text = viewData.reviveAmount;
            reviveInfoText.text = viewData.reviveInfoText;
        }

        private void ReviveButtonClickHandler()
        {
            reviveButtonEvent.Dispatch();
        }

        private void CancelButtonClickHandler()
        {
            cancelButtonEvent.Dispatch();
        }
    }
}
