/*
 * Declares a holder of a read-write QuestConversationCollection.
 */
using FenbeVex.Utilities;

namespace FenbeVex.QuestEngine.Configs
{
    public interface IConversationCollection
    {
        QuestConversationCollection ConversationCollection { get; set; }
    }
}
