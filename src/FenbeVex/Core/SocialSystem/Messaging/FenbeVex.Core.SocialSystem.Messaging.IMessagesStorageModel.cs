/*
 * Reads the stored remote messages and updates the store from a sequence of them.
 */
using System.Collections.Generic;
using FenbeVex.Core.SocialSystem.Messages;

namespace FenbeVex.Core.SocialSystem.Messaging
{
    public interface IMessagesStorageModel
    {
        IEnumerable<SocialSystemRemoteMessage> Read();
        void Update(IEnumerable<SocialSystemRemoteMessage> messages);
    }
}
