/*
 * Message categories; friends is the only one and, like the message types, is written in
 * lowercase.
 */
namespace FenbeVex.Core.SocialSystem.Messages
{
    public enum SocialSystemMessageCategory
    {
        friends
    }
}
