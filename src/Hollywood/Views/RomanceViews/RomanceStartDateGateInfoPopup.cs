/*
 * Popup that shows a milestone's gate description and closes itself when its animation finishes.
 * SetData subscribes to onFinish. The handler unsubscribes before calling HideComplete, so each
 * SetData subscription closes the popup once.
 */
using FenbeVex.RomanceSystem;
using FenbeVex.UI;
using UnityEngine;

namespace Hollywood.Views.RomanceViews
{
    public class RomanceStartDateGateInfoPopup : PopupView, IRomanceStartDateGateInfoPopup
    {
        [SerializeField]
        private StandardText descriptionText;
        [SerializeField]
        private AnimatedView animatedView;

        public void SetData(RomanceCharacterMilestoneViewData data)
        {
            descriptionText.text = data.gateDescription;
            animatedView.onFinish += OnAnimationFinishedHandler;
        }

        protected void OnAnimationFinishedHandler()
        {
            animatedView.onFinish -= OnAnimationFinishedHandler;
            HideComplete();
        }
    }
}
