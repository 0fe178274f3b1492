/*
 * Applies the rewards of a completed store transaction at most once per transaction identifier.
 * The identifier is checked against the identifiers stored in the global model, both in
 * ExecutionErrors and again in Execute. The matching purchase item's resource, location and player
 * image transactions are then merged into one purchase batch, and the identifier is stored after
 * that batch is applied.
 */
using FenbeVex.Core.Store;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.Store;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using Hollywood.Models;
using System;
using System.Linq;
using System.Collections.Generic;

namespace FenbeVex.Controllers.Commands
{
    public class ApplyStoreTransactionCommand : Command
    {
        private const string AlreadyAppliedMessage = "The transaction with transaction id {0} is already applied!";

        [Inject]
        private StoreUtils storeUtils;
        [Inject]
        private IResourceUtils resUtils;
        [Inject]
        private GlobalModel globalModel;

        private StoreTransaction transaction;
        private PurchaseItem[] purchaseItems;

        public ApplyStoreTransactionCommand(StoreTransaction transaction, PurchaseItem[] purchaseItems)
        {
            this.transaction = transaction;
            this.purchaseItems = purchaseItems;
        }

        public override bool ShouldFlush => true;

        public override CommandError[] ExecutionErrors
        {
            get
            {
                var transactions = globalModel.storeTransactions;
                var transactionIdentifier = transaction.transactionIdentifier;
                if (transactions.transactionIds.Contains(transactionIdentifier))
                {
                    // A repeated identifier yields one error with this message; an identifier not
                    // seen before yields an empty array.
                    return new CommandError[] { new CommandError(string.Format(AlreadyAppliedMessage, transactionIdentifier)) };
                }

                return new CommandError[0];
            }
        }

        public override CommandResult Execute()
        {
            var transactions = globalModel.storeTransactions;
            var transactionIdentifier = transaction.transactionIdentifier;
            if (transactions.transactionIds.Contains(transactionIdentifier))
            {
                // Execute repeats the check and throws instead of returning an error, so a
                // duplicate is refused even if the errors were not consulted first.
                throw new Exception(string.Format(AlreadyAppliedMessage, transactionIdentifier));
            }

            var item = storeUtils.GetPurchaseItem(transaction, purchaseItems);
            var transacs = new List<BaseGameTransaction>(item.resources);
            transacs.AddRange(item.locations);
            transacs.AddRange(item.playerImageItems);

            resUtils.ApplyTransactions(new TransactionBatch
            {
                transaction = transacs.ToArray(),
                type = TransactionBatchType.Purchase
            });

            // Recorded only after ApplyTransactions returns, so if applying throws, the identifier
            // is not stored and the transaction can be applied again later.
            transactions.transactionIds.Add(transactionIdentifier);

            return new CommandResult(isSuccessful: true, isFlushAllow: true);
        }
    }
}
