/*
 * Base for commands that apply a fixed list of resource transactions as one batch, whose batch
 * type each subclass supplies. A null list is detected in the constructor and recorded as an
 * error, which ExecutionErrors then reports. Execute itself does not consult those errors.
 */
using System.Collections.Generic;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.Utilities;

namespace FenbeVex.Game.Controller.Commands
{
    public abstract class AbstractTransactionalCommand : Command
    {
        private readonly IList<CommandError> _errors = new List<CommandError>();
        private readonly IList<GameResourceTransaction> _transactions;

        protected abstract TransactionBatchType TransactionBatchType { get; }

        [Inject]
        private IResourceUtils _resUtils;

        protected AbstractTransactionalCommand(IList<GameResourceTransaction> transactions)
        {
        	if (transactions == null)
        		_errors.Add(new CommandError("Transaction cannot be null"));
            _transactions = transactions;
        }

        private IEnumerable<GameResourceTransaction> Transactions
        {
            get { return _transactions; }
        }

        public override CommandError[] ExecutionErrors
        {
            // Reports only the constructor's error and does not include base.ExecutionErrors.
            get { return _errors.ToArray(); }
        }

        public override CommandResult Execute()
        {
            // All transactions go into a single batch, in the order they were given.
            _resUtils.ApplyTransactions(new TransactionBatch()
            {
                transaction = Transactions.ToArray(),
                type = TransactionBatchType
            });
            return new CommandResult(true, true);
        }
    }
}
