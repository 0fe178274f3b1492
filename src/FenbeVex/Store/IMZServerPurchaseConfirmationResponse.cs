/*
 * Declares checks on a server purchase confirmation, plus its validation error.
 */
namespace FenbeVex.Store
{
    public interface IMZServerPurchaseConfirmationResponse
    {
        bool IsValidResponse();

        bool PurchaseSuccessful();

        bool IsPurchased();

        bool IsConsumed();

        ValidationError GetValidationError();
    }
}
