/*
 * Set of transaction ids whose Clone returns an independent copy.
 */
using System.Collections.Generic;
using FenbeVex.Core.Patterns.Clone;

namespace FenbeVex.Store
{
    public class StoreTransactionsModel : ICloneable<StoreTransactionsModel>
    {
        public HashSet<string> transactionIds = new HashSet<string>();

        public StoreTransactionsModel Clone()
        {
            // The clone gets its own HashSet, so adding ids to it leaves the original unchanged; a
            // null set clones to an empty one.
            return new StoreTransactionsModel
            {
                transactionIds = this.transactionIds == null
                    ? new HashSet<string>()
                    : new HashSet<string>(this.transactionIds)
            };
        }
    }
}
