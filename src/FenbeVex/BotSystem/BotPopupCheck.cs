/*
 * Handles the first active popup it finds. A name selector gets a fixed player name, and a store
 * view is given a second and then has its matching purchase items clicked. Finally the popup
 * itself is clicked and reported as result.
 */
using System.Collections;
using System.Collections.Generic;
using Hollywood.Views;
using FenbeVex.Store;
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.BotSystem
{
    public class BotPopupCheck : BotCheck
    {
        public override IEnumerator Check()
        {
            result = null;
            var popups = Object.FindObjectsOfType<PopupView>();
            foreach (var popup in popups)
            {
                if (popup.isActiveAndEnabled)
                {
                    if (popup is PlayerNameSelectorView)
                    {
                        (popup as PlayerNameSelectorView).SetPlayerName("Bot");
                    }

                    if (popup is IStoreView)
                    {
                        // The wait lets purchase item views appear before they are searched.
                        yield return new WaitForSeconds(1);
                        var storeResourcePurchaseItems = Object.FindObjectsOfType<AbstractStoreResourcePurchaseItemView>().ToList();
                        foreach (var item in storeResourcePurchaseItems)
                        {
                            if (item.PurchaseItem.name == "13_Energy_4")
                            {
                                var purchaseItemView = item;
                                purchaseItemView.OnClick();
                                resultPosition = popup.transform.position;
                            }
                        }
                    }

                    // Overwrites any position set for a purchase item, so resultPosition ends at
                    // the popup.
                    resultPosition = popup.transform.position;
                    popup.OnClick();
                    Log(popup.name);
                    result = popup;
                    yield break;
                }
            }
        }
    }
}
