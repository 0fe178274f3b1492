/*
 * Selects which message store is meant: sent messages or incoming messages.
 */
namespace FenbeVex.Core.SocialSystem.Messaging
{
    public enum MessagesStorageModelType
    {
        Sent,
        Incoming
    }
}
