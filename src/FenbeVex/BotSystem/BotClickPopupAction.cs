/*
 * Behavior-tree action node that dismisses the current popup by clicking it, with a fallback for
 * popups that do not close. A count of popup clicks is reset in Init and kept across runs. Once it
 * passes two, the next run that finds a popup tries an active purchase item first. Otherwise the
 * popup itself is clicked, after setting the player name or buying the named energy item where the
 * popup type calls for it. Popups that show a finger-pointer hint are left alone. The node
 * succeeds when something was clicked and dispatches its state after a final delay.
 */
using System;
using System.Collections;
using Hollywood.Views;
using Hollywood.Views.CareerViews;
using Hollywood.Views.FTUE;
using Hollywood.Views.RomanceViews;
using Hollywood.Views.Relationship;
using Hollywood.Views.StoreViews;
using FenbeVex.BehaviorTree;
using FenbeVex.Store;
using FenbeVex.UI;
using FenbeVex.Utilities;
using NodeEditorFramework;
using UnityEngine;
using Object = UnityEngine.Object;

namespace FenbeVex.BotSystem
{
    [Node(false, "Bot/Action/Click Popup Action")]
    public class BotClickPopupAction : ActionNode
    {
        /// <summary>
        /// Counts popup clicks across runs: after three clicks the counter reads 3, so the next run
        /// that finds a popup takes the purchase-item branch.
        /// </summary>
        private int clickCouner;

        public override void Init()
        {
            base.Init();
            clickCouner = 0;

        }

        protected override IEnumerator RunWithDelay(Action<BehaviorState> completeEvent)
        {
            yield return new WaitForSeconds(delay);

            Component targetView = null;

            PopupView popup = FindObjectOfType<PopupView>();

            if (popup != null && popup.isActiveAndEnabled)
            {
                if (clickCouner > 2)
                {
                    // The counter restarts whether or not a purchase item is found. IsSubclassOf
                    // is false for ConfirmPopup itself, so only types derived from it skip the
                    // purchase-item click.
                    clickCouner = 0;
                    // For popups that can be diffect to close
                    if (!popup.GetType().IsSubclassOf(typeof(ConfirmPopup)))
                    {
                        StoreResourcePurchaseItem2 purchase2 = Object.FindObjectOfType<StoreResourcePurchaseItem2>();
                        if (purchase2 != null && purchase2.isActiveAndEnabled)
                        {
                            yield return new WaitForSeconds(1f);
                            purchase2.OnClick();
                            targetView = purchase2;
                            yield return new WaitForSeconds(1f);
                        }
                    }
                }

                // Reached when the fallback did not run or found no active purchase item.
                if (targetView == null)
                {
                    
                    // skip when the hint is active
                    if (popup is IRomancePopup
                        || popup is ICareerJobsView
                        || popup is RomanticAppointmentSpeedupUnlockPopup)
                    {
                        FingerPointerView pointer = Object.FindObjectOfType<FingerPointerView>();
                        if (pointer != null)
                        {
                            // Clearing popup skips every click below, so while the hint is shown
                            // the run ends as Failed.
                            popup = null;
                            targetView = null;
                        }
                    } 
                    
                    
                    if (popup != null)
                    {
                        if (popup is PlayerNameSelectorView)
                        {
                            (popup as PlayerNameSelectorView).SetPlayerName("Bot");
                        }

                        if (popup is IStoreView)
                        {
                            yield return new WaitForSeconds(delay);
                            // In a store popup the named energy item is clicked first, and the
                            // popup itself is still clicked afterwards.
                            var storeResourcePurchaseItems = FindObjectsOfType<AbstractStoreResourcePurchaseItemView>().ToList();

                            foreach (var item in storeResourcePurchaseItems)
                            {
                                if (item.PurchaseItem.name == "13_Energy_4")
                                {
                                    item.OnClick();
                                    break;
                                }
                            }
                        }
                        // A popup already marked Clicked is not clicked again, and the run fails.
                        if (!popup.Clicked)
                        {
                            popup.OnClick();
                            targetView = popup;
                            // Waits the popup's own hide time before counting the click.
                            yield return new WaitForSeconds(popup.HideTime);
                            clickCouner++;

                            // Unity's equality reports a destroyed object as null, so this checks
                            // every half second until the popup object is destroyed.
                            while (popup != null)
                            {
                                yield return new WaitForSeconds(0.5f);
                            }
                        }
                    }
                }
            }

            if (targetView != null)
            {
                State = BehaviorState.Succeded;
            }
            else
            {
                State = BehaviorState.Failed;
            }
            
            yield return new WaitForSeconds(delay);

            completeEvent.Dispatch(State);
        }
    }
}
