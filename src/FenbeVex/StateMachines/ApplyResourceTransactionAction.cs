/*
 * Builds an ApplyResourceTransactionCommand from the blackboard transaction list and the chosen
 * batch type, injects it, runs it through the injected command executor and ends with success
 * right after Execute returns.
 */
using FenbeVex.Controller;
using FenbeVex.IoC;
using FenbeVex.UserResourceEngine.Models;
using NodeCanvas.Framework;

namespace FenbeVex.StateMachines
{
	public class ApplyResourceTransactionAction : GameAction
	{
		public TransactionBatchType transactionBatchType;
		public BBParameter<System.Collections.Generic.List<GameResourceTransaction>> transactions;

		[Inject]
		ICommandExecutor commandExecutor;

		protected override string info { get { return "Apply " + transactions + " with type " + transactionBatchType; } }

		protected override void OnExecute()
		{
			var cmd = new ApplyResourceTransactionCommand (transactions.value, transactionBatchType);
			cmd.Inject ();

			commandExecutor.Execute (cmd);

			EndAction (true);
		}
	}
}
