/*
 * Confirmation popup that shows a cost and forwards clicks on its accept and decline buttons as
 * the OnAccept and OnDecline events. Init adds the button listeners and Uninit removes them, so
 * the two must be called in that order.
 */
using System;
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine;

namespace Hollywood.Views.RomanceViews
{
    public class UpgradeRelationshipSlotConfirmationPopup : PopupView, IUpgradeRelationshipSlotConfirmationPopup
    {
        public event Action OnAccept;
        public event Action OnDecline;

        [SerializeField]
        private StandardText replayCostValueText;
        [SerializeField]
        private ExtendedButton acceptButton;
        [SerializeField]
        private ExtendedButton declineButton;

        public override void Init()
        {
            base.Init();
            acceptButton.onClick.AddListener(HandleAcceptButtonClick);
            declineButton.onClick.AddListener(HandleDeclineClick);
        }

        private void HandleDeclineClick()
        {
            OnDecline.Dispatch();
        }

        private void HandleAcceptButtonClick()
        {
            OnAccept.Dispatch();
        }

        public override void Uninit()
        {
            base.Uninit();
            // RemoveAllListeners clears every listener on these buttons, not only the ones Init
            // added.
            acceptButton.onClick.RemoveAllListeners();
            declineButton.onClick.RemoveAllListeners();
        }

        public void SetData(int cost)
        {
            replayCostValueText.text = cost.ToString();
        }
    }
}
