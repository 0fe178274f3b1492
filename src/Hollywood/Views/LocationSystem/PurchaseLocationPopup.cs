/*
 * Shows an offer to buy a location and carries out the purchase. SetData fills the preview, the
 * localized name, the description, and the cost and reward from the config lists. It remembers any
 * cost the player cannot afford. The buy button, or the first OnClick, hides the popup. It then
 * opens an out-of-resource popup for that shortfall, or it executes a LocationPurchaseCommand and
 * dispatches the completion action. The close button calls OkButtonClicked instead, so it never
 * purchases.
 */
using FenbeVex.Controller;
using FenbeVex.IoC;
using FenbeVex.LocationSystem;
using FenbeVex.Localization;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using Hollywood.Views.HeaderViews;
using Hollywood.Views.UI;

using System;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.LocationSystem
{
    public class PurchaseLocationPopup : PopupView
    {
        [SerializeField] Image requiredResourceImage;
        [SerializeField] StandardText requiredResourceText;
        [SerializeField] Image rewardResourceImage;
        [SerializeField] StandardText rewardResourceText;
        [SerializeField] StandardText locationDescriptionText;
        [SerializeField] StandardText locationNameText;
        [SerializeField] ExtendedButton buyButton;
        [SerializeField] ExtendedButton closeButton;
        [SerializeField] Image previewImage;

        [Inject] private IResourceUtils resUtils;
        [Inject] private ICommandExecutor commandExecutor;
        [Inject] private PopUpManager popupManager;
        [Inject] private ILocalizationManager localization;

        /// <summary>
        /// Holds the unaffordable cost found by SetData; null means the purchase can go ahead.
        /// </summary>
        GameResourceTransaction requiredTransaction;
        LocationConfig locationConfig;
        private Action completeAction;
        /// <summary>
        /// Set by the first OnClick. Nothing in this class clears it, so later OnClick calls on
        /// this instance do nothing.
        /// </summary>
        private bool clicked;

        public override void Init()
        {
            base.Init();
            closeButton.onClick.AddListener(() => OkButtonClicked());
        }

        public void SetData(LocationConfig locationConfig, Action completeAction)
        {
            this.locationConfig = locationConfig;
            this.completeAction = completeAction;
            // Reset so that a shortfall found by an earlier SetData call cannot block this
            // location.
            requiredTransaction = null;

            previewImage.sprite = locationConfig.previewSprite;
            if (locationDescriptionText != null )
            {
                if ( string.IsNullOrEmpty(locationConfig.locationDescription) )
                {
                    locationDescriptionText.gameObject.SetActive(false);
                }
                else
                    locationDescriptionText.text = locationConfig.locationDescription;
            }

            if ( string.IsNullOrEmpty( locationConfig.locationName) )
            {
                locationNameText.gameObject.SetActive( false);
            }
            else
                locationNameText.text = localization.Get( locationConfig.locationName);

            // Every entry writes to the same image and text, so the last entry is what is shown.
            // requiredTransaction ends as the last entry the player cannot afford.
            foreach (var resourceTransaction in locationConfig.requiredResources)
            {
                // A minValue of -30 gives "-30", and 30 gives "30"; a positive cost gets no sign.
                string operatorStr = resourceTransaction.minValue < 0 ? "-" : string.Empty;
                string buyValueStr = operatorStr + Mathf.Abs(resourceTransaction.minValue);
                requiredResourceImage.sprite = resourceTransaction.resource.sprite;
                requiredResourceText.text = buyValueStr;

                // Only a cost the player cannot afford turns the text red and is recorded.
                if (resourceTransaction.resource != null && !HasEnoughResource(resourceTransaction))
                {
                    requiredTransaction = resourceTransaction;
                    requiredResourceText.color = Color.red;
                }
            }

            foreach (var resourceTransaction in locationConfig.rewardResources)
            {
                // Rewards always carry a sign: 30 gives "+30", and -30 gives "-30".
                string operatorStr = resourceTransaction.minValue < 0 ? "-" : "+";
                string buyValueStr = operatorStr + Mathf.Abs(resourceTransaction.minValue);

                // A reward entry with no resource stops SetData with an exception naming the
                // scene.
                if (resourceTransaction.resource == null)
                {
                    throw new Exception("Reward resources for " + locationConfig.sceneName + " are not setuped properly");
                }

                rewardResourceImage.sprite = resourceTransaction.resource.sprite;
                rewardResourceText.text = buyValueStr;
            }

            // Clearing first means repeated SetData calls leave exactly one buy handler.
            buyButton.onClick.RemoveAllListeners();
            buyButton.onClick.AddListener(() => BuyButtonClicked());
        }

        protected override void UpdateNextButtonWidget()
        {
            AddNextButton<PopupNextButton2Widget>();
        }

        /// <summary>
        /// The player has enough when the current value is at least minValue. For example, 100
        /// against 120 returns false, which makes SetData record that cost.
        /// </summary>
        public bool HasEnoughResource(GameResourceTransaction transaction)
        {
            int playerValue = resUtils.GetValue(transaction.resource);
            return playerValue >= transaction.minValue;
        }

        private void BuyButtonClicked()
        {
            // The popup hides in both branches, before either the shortfall popup or the purchase.
            Hide();

            if (requiredTransaction != null )
            {
                // The out-of-resource popup is pointed at the resource the player lacks.
                OutOfResourcePopup outOfCashPopup = popupManager.Show<OutOfResourcePopup>(null, true, true, false, true);
                outOfCashPopup.InitView(requiredTransaction.resource);
            }
            else
            {
                commandExecutor.Execute(new LocationPurchaseCommand(locationConfig));
                completeAction.Dispatch();
            }
        }

        /// <summary>
        /// Routes the generic popup click to the purchase path, allowing it through only once.
        /// </summary>
        public override void OnClick()
        {
            if (!clicked)
            {
                clicked = true;
                BuyButtonClicked();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            buyButton.onClick.RemoveAllListeners();
            closeButton.onClick.RemoveAllListeners();
        }
    }
}
