/*
 * Shows a popup of sent gifts. SetData copies the item template under the panel once for each
 * entry, fills and activates it, then starts a resource reward animation at that entry's position.
 * Null data adds nothing, and each call adds entries to those already shown.
 */
using System.Collections.Generic;
using Hollywood.Views.VisualEffects;
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Configs;
using UnityEngine;

namespace Hollywood.Views.DressUpViews {

    public class GiftSentView : PopupView {

        [Inject] IVisualEffectsMediator visualEffectsMediator;
        [Inject] Configs.Config config;

        [SerializeField] DressUpConfirmItem dressUpConfirmItemTemplate;
        [SerializeField] Transform dressUpConfirmItemPanel;

        public override void Init() {
            base.Init();
        }

        public void SetData(IEnumerable<DressUpConfirmItemData> data, GameResourceConfig resourceConfig) {
            if (data == null) return;

            foreach (DressUpConfirmItemData setData in data) {
                // Passing false keeps the template's local layout relative to the panel instead of
                // its world position.
                DressUpConfirmItem giftedItem = Instantiate(dressUpConfirmItemTemplate, dressUpConfirmItemPanel, false);
                giftedItem.SetData(setData);
                giftedItem.gameObject.SetActive(true);
                visualEffectsMediator.AnimateResourceReward(resourceConfig, giftedItem.transform.position);
            }
        }

    }

} //end of namespace Hollywood.Views.DressUpViews
