/*
 * Holds a server's verdict on an Android purchase in public fields and answers whether it is
 * valid, purchased, consumed, or failed with a classified error. IsPurchased and IsConsumed check
 * IsValidResponse first, while PurchaseSuccessful and GetValidationError read the nested fields
 * directly, so callers should confirm validity before calling those two.
 */
namespace FenbeVex.Store
{
    public class AndroidMZServerPurchaseConfirmationResponse : IMZServerPurchaseConfirmationResponse
    {
        public ServerResponse response;
        
        public class ServerResponse
        {
            public bool status;
            public AndroidResponse androidServerResponse;
            public string message;
        }
        
        public class AndroidResponse
        {
            public string kind;
            public long purchaseTimeMillis;
            public int purchaseState;
            public int consumptionState;
            public string developerPayload;
            
        }

        public enum PurchaseState
        {
            Purchased       = 0,
            Canceled        = 1
        }

        public enum ConsumptionState
        {
            NotYetConsumed    = 0,
            Consumed          = 1
        }
        
        public bool IsValidResponse()
        {
            return response != null && response.androidServerResponse != null;
        }

        public bool PurchaseSuccessful()
        {
            // Success needs server status true, purchaseState 0 and consumptionState 0; for
            // example, a purchased but already consumed item (0, 1) returns false.
            return response.status && response.androidServerResponse.purchaseState == 0 && response.androidServerResponse.consumptionState == 0;
        }

        public bool IsPurchased()
        {
            return IsValidResponse() && response.androidServerResponse.purchaseState == 0;
        }

        public bool IsConsumed()
        {
            return IsValidResponse() && response.androidServerResponse.consumptionState == 1;
        }

        /// <summary>
        /// Only a false status produces an error: a message containing "Invalid Value" maps to
        /// INVALID_VALUE, and any other message maps to UNKNOWN.
        /// </summary>
        public ValidationError GetValidationError() {
            if (!response.status) {
                if (response.message.Contains("Invalid Value")) {
                    return ValidationError.INVALID_VALUE;
                } else {
                    return ValidationError.UNKNOWN;
                }
            }

            return ValidationError.NONE;
        }
    }
}
