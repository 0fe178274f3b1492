/*
 * Command that applies a stored list of resource transactions as one batch of the given type
 * through the injected resource utilities, then returns a result.
 */
using System.Collections.Generic;
using System.Linq;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using UnityEngine;

namespace FenbeVex.StateMachines
{
	public class ApplyResourceTransactionCommand : Command
	{
		public ApplyResourceTransactionCommand (IList<GameResourceTransaction> transcations,
			TransactionBatchType transactionBatchType)
		{
			this.transcations = transcations;
			this.transactionBatchType = transactionBatchType;
		}

		[Inject]
		private IResourceUtils resUtils;

		private IList<GameResourceTransaction> transcations;

		private TransactionBatchType transactionBatchType;

		public override CommandResult Execute ()
		{
			// The list is copied into an array only when Execute runs, so changes made to it
			// between construction and execution appear in the batch.
			var transactions = new TransactionBatch ()
				{
					type = transactionBatchType,
					transaction = transcations.ToArray ()
				};
			resUtils.ApplyTransactions (transactions);
			return new CommandResult (true, true);
		}
	}
}
