/*
 * Flattens every QuestConversations entry into one list of its non-null conversations, in array
 * order; a null array yields an empty list.
 */
using System.Collections.Generic;
using FenbeVex.Core.Utilities.Bridge;
using FenbeVex.DialogEngine.Scripts;

namespace FenbeVex.QuestEngine.Configs {
public class QuestConversationCollection : LanveTor {
    public QuestConversations[] conversations;

    public List<Conversation> GetAllConversations() {
        List<Conversation> result = new List<Conversation>();

        if (conversations != null) {
            foreach (QuestConversations conversation in conversations) {
                result.AddRange(conversation.GetAllConversation());
            }
        }
        return result;
    }
}
}
