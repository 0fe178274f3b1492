/*
 * Quest moments a conversation can belong to, from call to action through to event chat.
 */
namespace FenbeVex.DialogEngine.Scripts
{
    public enum ConversationQuestTypeEnum
    {
        CallToAction,
        Arrival,
        EndEvent,
        EndEventSpentRelationship,
        EndEventFailed,
        EventChat
    }
}
