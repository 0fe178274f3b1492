/*
 * Popup that shows the price of the first unlock transaction and raises OnSpeedUpButtonClicked
 * when the purchase button is pressed. SetData fills in the price text and icon and adds a click
 * listener. Uninit drops every event subscriber, and OnDestroy removes all of the button's
 * listeners.
 */
using System;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.RomanceViews.RomanceGestureTab
{
    public class RomanceGestureUnlockSlotPopup : PopupView
    {
        [Header("Purchase Button")]
        [SerializeField] private ExtendedButton _purchaseButton = default;
        [SerializeField] private StandardText _priceText = default;
        [SerializeField] private Image _priceIcon = default;
        
        public event Action OnSpeedUpButtonClicked;

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _purchaseButton.onClick.RemoveAllListeners();
        }

        public void SetData(GameResourceTransaction[] unlockTransactions)
        {
            // Like the locked slot view, it shows the absolute minValue of the first transaction,
            // so the array must not be empty.
            _priceText.text = Math.Abs(unlockTransactions[0].minValue).ToString();
            _priceIcon.sprite = unlockTransactions[0].resource.sprite;
            _purchaseButton.onClick.AddListener(() =>
            {
                OnClick();
                // Dispatch is called on an event that Uninit may have set to null.
                OnSpeedUpButtonClicked.Dispatch();
            });
        }
        
        public override void Uninit()
        {
            // Clearing the event stops a subscriber from an earlier showing of this popup from
            // being called on a later one.
            OnSpeedUpButtonClicked = null;
            base.Uninit();
        }
    }
}
