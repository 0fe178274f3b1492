/*
 * Asks the player to confirm a date replay at a shown cost. Init hooks the accept and decline
 * buttons to raise OnAccept or OnDecline and then hide the popup; Uninit clears those listeners.
 * SetData only writes the cost label.
 */
using FenbeVex.IoC;
using FenbeVex.UI;
using FenbeVex.Utilities;
using System;
using UnityEngine;

namespace Hollywood.Views.RomanceViews
{
    public class DateReplayConfirmationPopup : PopupView, IDateReplayConfirmationPopup
    {
        [SerializeField] private StandardText replayCostValueText;
        [SerializeField] private ExtendedButton acceptButton;
        [SerializeField] private ExtendedButton declineButton;

        public event Action OnAccept;
        public event Action OnDecline;

        public override void Init()
        {
            base.Init();
            // Listeners are added without clearing first, so Init and Uninit must come in pairs or
            // each click would raise its event more than once.
            acceptButton.onClick.AddListener(HandleAcceptButtonClick);
            declineButton.onClick.AddListener(HandleDeclineClick);
        }

        private void HandleDeclineClick()
        {
            // The event is raised before Hide, so subscribers run while the popup is still
            // showing.
            OnDecline.Dispatch();
            Hide();
        }

        private void HandleAcceptButtonClick()
        {
            OnAccept.Dispatch();
            Hide();
        }

        public override void Uninit()
        {
            base.Uninit();

            acceptButton.onClick.RemoveAllListeners();
            declineButton.onClick.RemoveAllListeners();
        }

        public void SetData(int cost)
        {
            replayCostValueText.text = cost.ToString();
        }
    }
}
