/*
 * Condition comparing the conversation manager's current dialog option type number with the
 * blackboard value. The info text shows the expected number in the editor.
 */
using FenbeVex.DialogEngine.Scripts.Nodes;
using FenbeVex.IoC;
using NodeCanvas.Framework;
using FenbeVex.DialogEngine;

namespace FenbeVex.StateMachines
{
	public class IfDialogOptionNumberCondition : GameCondition
	{
		public BBParameter<DialogBase.DialogOptionTypeNumber> optionNumber;

		[Inject]
		private ConversationManager conversationManager;

		protected override string info
		{
			get
			{
				return "Dialog option number is " + optionNumber;
			}
		}

		protected override bool OnCheck() {
			return conversationManager.dialogOptionTypeNumber == optionNumber.value;
		}
	}
}
