/*
 * Command that applies a set of resource transactions as one in-game batch and can turn skip mode
 * on for the duration of that call. The second Execute overload wraps a single resource and amount
 * into the transactions field before running the first. ExecutionErrors reports base errors plus
 * the transaction-check errors from resUtils.
 */
using System.Collections.Generic;
using UnityEngine;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;

namespace FenbeVex.UserResourceEngine.Controllers.Debug
{
    public class RunTransactionCommand : Command
    {
        [Inject]
        private IGameResourceModel resModel;

        [Inject]
        private IResourceUtils resUtils;

        [Inject]
        private GlobalViewModel globalViewModel;

        // parameter
        public GameResourceTransaction[] transactions;
        public Vector3 spawnPosition;

        private bool skipMode;

        public RunTransactionCommand(bool skipMode = false)
        {
            // Fills the [Inject] fields here, so resModel, resUtils and globalViewModel are set
            // before either Execute runs.
            this.Inject();
            this.skipMode = skipMode;
        }

        public override CommandResult Execute()
        {
            // save the state
            var state = globalViewModel.SkipModeEnabled;

            // sets instead the state of the button as on/off if not commanded only to activate it
            if (skipMode)
            {
                // Always sets true here, because this branch runs only when skipMode is true.
                globalViewModel.SkipModeEnabled = skipMode;
            }

            TransactionBatch batch = new TransactionBatch
            {
                transaction = transactions,
                type = TransactionBatchType.InGame
            };

            // The batch is marked InGame and carries the transactions array as it is.
            resUtils.ApplyTransactions(batch);

            // restore the state
            if (skipMode)
            {
                // Puts back the value read before the batch, so the call leaves the global skip
                // state unchanged.
                globalViewModel.SkipModeEnabled = state;
            }

            return new CommandResult(true, true);
        }

        public CommandResult Execute(GameResourceConfig resource, int amount, Vector3 position)
        {
            List<GameResourceTransaction> transactions = new List<GameResourceTransaction>();
            GameResourceTransaction transaction = new GameResourceTransaction(resource, amount);
            transactions.Add(transaction);
            // Overwrites any earlier transactions, so ExecutionErrors afterwards checks only this
            // single transaction.
            this.transactions = transactions.ToArray();
            this.spawnPosition = position;
            return this.Execute();
        }

        public override CommandError[] ExecutionErrors
        {
            get
            {
                List<CommandError> errors = new List<CommandError>(base.ExecutionErrors);
                // Reads the transactions field, so the result reflects whatever was assigned last.
                errors.AddRange(resUtils.GetApplyTransactionsErrors(transactions, resModel));
                return errors.ToArray();
            }
        }
    }
}
