/*
 * Immutable purchase record whose readonly fields are all set once in the constructor.
 */
namespace FenbeVex.Store
{
    public class StoreTransaction
    {
        public readonly string productIdentifier;
        public readonly string transactionIdentifier;
        public readonly string applicationUsername;
        public readonly int quantity;
        /// <summary>
        /// Selects which PurchaseItem id field productIdentifier is compared with when
        /// StoreUtils.GetPurchaseItem resolves the item.
        /// </summary>
        public readonly PaymentPlatform paymentPlatform;
        public readonly string confirmationData;
        public readonly string metadata;

        public StoreTransaction(
            string productIdentifier, 
            string transactionIdentifier, 
            string applicationUsername,
            int quantity,
            PaymentPlatform paymentPlatform,
            string confirmationData,
            string metadata)
        {
            this.productIdentifier = productIdentifier;
            this.transactionIdentifier = transactionIdentifier;
            this.applicationUsername = applicationUsername;
            this.quantity = quantity;
            this.paymentPlatform = paymentPlatform;
            this.confirmationData = confirmationData;
            this.metadata = metadata;
        }
    }
}
