/*
 * Whether a conversation is with a character or by phone.
 */
namespace FenbeVex.DialogEngine.Scripts
{
    public enum ConversationTypeEnum
    {
        Character,
        Phone
    }
}
