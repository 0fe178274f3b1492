/*
 * Writes the Conversation set on this action into a blackboard variable so later actions can read
 * it. The action ends at once.
 */
using FenbeVex.DialogEngine.Scripts;
using NodeCanvas.Framework;

namespace FenbeVex.StateMachines
{
	public class SaveConversationAsVariableAction : GameAction
	{
		public Conversation conversation;
		[BlackboardOnly]
		public BBParameter<Conversation> saveConversationAs;

		protected override string info { get { return "Save " + conversation + " as " + saveConversationAs; } }

		protected override void OnExecute()
		{
			saveConversationAs.value = conversation;

			EndAction(true);
		}
	}
}
