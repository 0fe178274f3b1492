/*
 * Holds a server's verdict on an iOS purchase, where the server's status wraps Apple's receipt
 * validation result, the message and the receipt. It answers the same questions as the Android
 * response, but it never reports consumption and always reports an UNKNOWN error. IsPurchased
 * checks IsValidResponse first, while PurchaseSuccessful reads the nested layers directly.
 */
namespace FenbeVex.Store
{
    public class IosMZServerPurchaseConfirmationResponse : IMZServerPurchaseConfirmationResponse
    {
        public ResponseInternal response;

        /// <summary>
        /// The nesting mirrors the response layers: server status, then Apple's status and message,
        /// then the receipt. Every receipt field is a string, including the quantity and the
        /// millisecond timestamps.
        /// </summary>
        public class ResponseInternal
        {
            public bool status;
            public ResponseInternalWithApple response;
            
            public class ResponseInternalWithApple
            {
                public bool appleStatus;
                public string message;
                public AppleResponse appleResponse;

                public class AppleResponse {
                    public Receipt receipt;
                    public int status;
                    public class Receipt {
                        public string original_purchase_date_pst;
                        public string purchase_date_ms;
                        public string unique_identifier;
                        public string original_transaction_id;
                        public string bvrs;
                        public string transaction_id;
                        public string quantity;
                        public string unique_vendor_identifier;
                        public string item_id;
                        public string product_id;
                        public string purchase_date;
                        public string original_purchase_date;
                        public string purchase_date_pst;
                        public string bid;
                        public string original_purchase_date_ms;
                    }
                }
            }
        }

        /// <summary>
        /// No classification is done: this returns UNKNOWN for every response, including successful
        /// ones.
        /// </summary>
        public ValidationError GetValidationError()
        {
            return ValidationError.UNKNOWN;
        }

        public bool IsValidResponse()
        {
            return response != null && response.response != null;
        }

        public bool PurchaseSuccessful()
        {
            // Needs both the server status and Apple's status, and it does not check for missing
            // layers first.
            return response.status && response.response.appleStatus;
        }

        public bool IsPurchased()
        {
            return IsValidResponse() && response.response.appleStatus;
        }

        /// <summary>
        /// Always false, so iOS purchases are never reported as consumed.
        /// </summary>
        public bool IsConsumed()
        {
            return false;
        }
    }
}
