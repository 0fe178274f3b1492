/*
 * Break-up popup that closes itself when its animation ends: SetData subscribes to the animated
 * view's finish event, and the handler unsubscribes before calling HideComplete, so that one
 * finish closes the popup and clears its own subscription.
 */
using FenbeVex.UI;
using UnityEngine;

namespace Hollywood.Views.RomanceViews
{
    public class RomanceBreakUpPopup : PopupView, IRomanceBreakUpPopup
    {
        [SerializeField] private AnimatedView animatedView;

        public void SetData()
        {
            animatedView.onFinish += OnAnimationFinishedHandler;
        }

        protected void OnAnimationFinishedHandler()
        {
            animatedView.onFinish -= OnAnimationFinishedHandler;
            HideComplete();
        }
    }
}
