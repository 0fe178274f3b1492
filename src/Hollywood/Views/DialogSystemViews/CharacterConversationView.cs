/*
 * Adds ICharacterConversationView to ConversationView with no members of its own.
 */
using FenbeVex.UI;

namespace Hollywood.Views.DialogSystemViews
{
    public class CharacterConversationView : ConversationView, ICharacterConversationView { }
}
