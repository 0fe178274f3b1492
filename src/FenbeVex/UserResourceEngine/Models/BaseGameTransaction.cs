/*
 * Empty injectable base that lets the transaction kinds share one TransactionBatch array.
 */
using FenbeVex.IoC;

namespace FenbeVex.UserResourceEngine.Models
{
    public abstract class BaseGameTransaction : Injectable
    {
    }
}
