/*
 * Turns purchase item requirements into lock descriptions, returned as an IEnumerable.
 */
using System.Collections.Generic;
using FenbeVex.Store;


namespace FenbeVex.UserResourceEngine.Utils
{
    public interface ILockHelper
    {
        IEnumerable<LockDescription> GetLockConditions(IList<PurchaseItemRequirement> requirements);
    }
}
