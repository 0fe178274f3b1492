/*
 * Graph action that overwrites the type on the blackboard's conversation object with the chosen
 * value and ends at once; the object itself is changed, not a copy.
 */
using FenbeVex.DialogEngine.Scripts;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace FenbeVex.StateMachines
{
    public class SetConversationTypeAction : GameAction
    {
        [BlackboardOnly] public BBParameter<Conversation> conversation;
        public BBParameter<ConversationTypeEnum> type;

        protected override string info => $"Set {conversation} type";

        protected override void OnExecute()
        {
            conversation.value.type = type.value;
            EndAction();
        }
    }
}
