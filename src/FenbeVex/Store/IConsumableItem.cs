/*
 * Declares a store item holding purchase data and raising selection with itself.
 */
using System;

namespace FenbeVex.Store
{
    public interface IConsumableItem
    {
        PurchaseItem PurchaseItem { get; }

        void SetData(PurchaseItem item);

        event Action<IConsumableItem> onPurchaseSelected;
    }
}
