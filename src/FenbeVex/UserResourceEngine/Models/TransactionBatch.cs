/*
 * A set of transactions applied together, tagged with a batch type.
 */
namespace FenbeVex.UserResourceEngine.Models
{
    public class TransactionBatch
    {
        public BaseGameTransaction[] transaction;
        public TransactionBatchType type;
    }
}
