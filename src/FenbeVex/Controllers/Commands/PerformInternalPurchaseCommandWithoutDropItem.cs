/*
 * Behaves like the base internal purchase command except for the transaction batch type it
 * reports, which marks the purchase as in-game without a dropped item.
 */
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.Store;
using FenbeVex.UserResourceEngine.Models;

namespace FenbeVex.Controllers.Commands
{
    public class PerformInternalPurchaseCommandWithoutDropItem : PerformInternalPurchaseCommand
    {
        public PerformInternalPurchaseCommandWithoutDropItem(PurchaseItem purchaseItem, IGameResourceCollection gameResourcesConfig) : base(purchaseItem, gameResourcesConfig)
        {
        }

        protected override TransactionBatchType GetTransactionType()
        {
            return TransactionBatchType.InGameWithoutDropItem;
        }
    }
}
