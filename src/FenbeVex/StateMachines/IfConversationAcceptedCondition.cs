/*
 * Condition that is true only while the injected conversation manager's accepted flag is true.
 */
using FenbeVex.DialogEngine;
using FenbeVex.IoC;

namespace FenbeVex.StateMachines
{
	public class IfConversationAcceptedCondition : GameCondition
	{
		[Inject]
		private ConversationManager conversationManager;

		protected override bool OnCheck() {
			return conversationManager.accepted == true;
		}
	}
}
