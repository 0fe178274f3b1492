/*
 * Resource-pack store item that adds a pack amount, a big icon, a best-offer badge and a discount
 * badge to the base purchase item view. UpdateView shows the first configured resource's minValue
 * as the amount. When a discount is active, the first entry from GetResources becomes the final
 * amount on the discount badge, and the difference between the two values is shown as a "Free"
 * label. A click runs the base handling and then PurchaseButtonClicked.
 */
using FenbeVex;
using FenbeVex.Core.Store;
using FenbeVex.IoC;
using FenbeVex.Store;
using FenbeVex.UI;
using FenbeVex.Utilities;
using FenbeVex.Utilities.TimeUtils;
using FenbeVex.UserResourceEngine;
using FenbeVex.UserResourceEngine.Models;
using UnityEngine;
using UnityEngine.UI;
namespace Hollywood.Views.StoreViews
{
    public class StoreResourcePurchaseItem2 : AbstractStoreResourcePurchaseItemView
    {

        [SerializeField]
        Image purchaseBigIcon;
        [SerializeField]
        StandardText amountText;
        [SerializeField]
        GameObject bestOffer;
        [SerializeField]
        GameObject discount;
        [SerializeField]
        StandardText discountDeltaAmount;
             
        protected override void UpdateView()
        {
            base.UpdateView();
            // The discount badge's own StandardText shows the discounted final amount.
            StandardText discountFinalAmount = discount.GetComponent<StandardText>();
            // First requires at least one configured resource on the purchase item.
            var firstResource = purchaseItem.resources.First();
           amountText.text = firstResource.minValue.ToString();

            purchaseBigIcon.sprite = purchaseItem.bigIcon;
            // The best-offer badge follows the item's bestOffer flag on every update.
            bestOffer.SetActive(purchaseItem.bestOffer);
            if (purchaseItem.IsDiscountActive())
            {

            // discount badge
            var firstDiscountResource = purchaseItem.GetResources().First();
            discountFinalAmount.text = firstDiscountResource.minValue.ToString();
            // Base amount minus discounted amount: with resources giving 100 and GetResources
            // giving 80, delta is 20 and the label reads "20 Free".
            int delta = firstResource.minValue - firstDiscountResource.minValue;
            discountDeltaAmount.text = delta.ToString()+" Free";
            // Inside this branch IsDiscountActive is true, so this activates the badge.
            discount.SetActive(purchaseItem.IsDiscountActive());
            }
         
        }

        public override void OnClick()
        {
			base.OnClick();
            // Runs after the base click handling, so any base behaviour happens before the
            // purchase request.
            PurchaseButtonClicked();
        }
    }
}
