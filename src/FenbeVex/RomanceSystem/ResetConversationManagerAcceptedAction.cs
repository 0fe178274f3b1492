/*
 * Calls ResetAccepted on the injected ConversationManager and ends with success in the same call.
 */
using FenbeVex.DialogEngine;
using FenbeVex.IoC;

namespace FenbeVex.RomanceSystem
{
    public class ResetConversationManagerAcceptedAction : RomanceAction
    {
        [Inject]
        private ConversationManager conversationManager;

        protected override void OnExecute()
        {
            conversationManager.ResetAccepted();
            EndAction(true);
        }
    }
}
