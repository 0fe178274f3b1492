/*
 * Picks a random conversation from the blackboard list and stores it.
 */
using System.Collections.Generic;
using FenbeVex.DialogEngine.Scripts;
using FenbeVex.IoC;
using NodeCanvas.Framework;
using UnityEngine;

namespace FenbeVex.StateMachines
{
	public class SelectConversationAction : GameAction
	{
		[BlackboardOnly]
		public BBParameter<Conversation> saveConversationAs;
		[BlackboardOnly]
		public BBParameter<List<Conversation>> conversations;

		protected override string info { get { return "Select random from " + conversations + " as " + saveConversationAs; } }

		protected override void OnExecute()
		{
			// Unity's int Random.Range excludes the maximum, so a Count of 3 yields 0, 1 or 2. An
			// empty list gives index 0, and the indexer then throws.
			int index = Random.Range (0, conversations.value.Count);
			saveConversationAs.value = conversations.value [index];

			EndAction(true);
		}
	}
}
