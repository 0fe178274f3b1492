/*
 * Buys an extra relationship slot. Execute first adds a purchased slot to the romance model, then
 * applies the given cost transaction to the player's resources as an in-game batch.
 * ExecutionErrors reports any problems with that transaction.
 */
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.IoC.Commands;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
    public class RomancePurchaseRelationshipSlotCommand : Command
    {
        [FenbeVex.IoC.Inject]
        private IRomanceModel romanceModel;

        [FenbeVex.IoC.Inject]
        private IResourceUtils resUtils;

        [FenbeVex.IoC.Inject]
        private IGameResourceCollection config;

        [FenbeVex.IoC.Inject]
        private IGameResourceModel resourceModel;

        private GameResourceTransaction costTransaction;

        public RomancePurchaseRelationshipSlotCommand(GameResourceTransaction costTransaction)
        {
            this.costTransaction = costTransaction;
        }

        public override CommandResult Execute()
        {
            romanceModel.AddPurchasedRelationshipSlot();
            resUtils.ApplyTransaction(costTransaction, TransactionBatchType.InGame);
            return new CommandResult(true, true);
        }

        /// <summary>
        /// The errors come from checking the constructor's cost transaction against the injected
        /// resource model. The empty array is always replaced by whatever
        /// GetApplyTransactionsErrors returns, and Execute itself does not read this property.
        /// </summary>
        public override CommandError[] ExecutionErrors
        {
            get
            {
                CommandError[] result = new CommandError[] { };
                result = resUtils.GetApplyTransactionsErrors(costTransaction, resourceModel);
                return result;
            }
        }
    }
}
