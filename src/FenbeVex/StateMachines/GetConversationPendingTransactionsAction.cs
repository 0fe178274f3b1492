/*
 * Copies the conversation manager's pending transactions into a new list in the blackboard. When
 * GetPendingTransactions is null, the variable keeps its previous value. The action succeeds in
 * both cases.
 */
using System.Collections.Generic;
using FenbeVex.DialogEngine;
using FenbeVex.IoC;
using FenbeVex.UserResourceEngine.Models;
using NodeCanvas.Framework;

namespace FenbeVex.StateMachines
{
	public class GetConversationPendingTransactionsAction : GameAction
	{
		[BlackboardOnly]
		public BBParameter<List<GameResourceTransaction>> saveTransactionsAs;

		[Inject]
		ConversationManager conversationManager;

		protected override string info { get { return "Save conversation pending transactions as " + saveTransactionsAs; } }

		protected override void OnExecute()
		{
			if (conversationManager.GetPendingTransactions != null)
			{
				// A fresh list is filled element by element, so later changes to the stored list
				// leave the manager's collection alone.
				saveTransactionsAs.value = new List<GameResourceTransaction> ();
				saveTransactionsAs.value.AddRange (conversationManager.GetPendingTransactions);
			}

			EndAction (true);
		}
	}
}
