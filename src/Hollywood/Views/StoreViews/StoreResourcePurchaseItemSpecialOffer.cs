/*
 * Resource-pack item with a countdown. Start injects its dependencies. Each frame, once a purchase
 * item is set, Update compares the item's iOS special-offer expiration timestamp with the injected
 * time provider. It shows the formatted remaining time while time is positive and deactivates the
 * text once the time has run out.
 */
using System;
using FenbeVex;
using FenbeVex.IoC;
using FenbeVex.Store;
using FenbeVex.UI;
using FenbeVex.Utilities;
using FenbeVex.Utilities.TimeUtils;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.StoreViews
{
    public class StoreResourcePurchaseItemSpecialOffer : AbstractStoreResourcePurchaseItemView
    {
        [Inject]
        ITimeProvider timeProvider;

        [SerializeField]
        StandardText remainingTime;

        void Start()
        {
            // Fills the [Inject] fields, including timeProvider, which Update needs.
            this.InjectMono();
        }

        protected override void UpdateView()
        {
            base.UpdateView();
        }

        void Update()
        {
            // Skips frames until a purchase item has been assigned.
            if (purchaseItem != null)
            {
                int now = timeProvider.Timestamp;
                DateTime stop = FenbeVex.Utilities.TimeUtils.TimeUtilities.FromTimestamp(purchaseItem.specialOfferExpirationTimestampSecIos);

                DateTime current = FenbeVex.Utilities.TimeUtils.TimeUtilities.FromTimestamp(now);

                // For an expiration of 5000 and a current timestamp of 4700, delta is 300 seconds,
                // which goes to GetTimeFormat.
                TimeSpan delta = stop - current;

                if (delta.TotalSeconds > 0)
                {
                    remainingTime.text = TimeUtilities.GetTimeFormat(delta.TotalSeconds);
                }
                else
                {
                    // Once deactivated, this class never shows the countdown again.
                    remainingTime.gameObject.SetActive(false); 
                }
            }
        }
    }
}
