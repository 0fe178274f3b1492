/*
 * Combines remote messages with a storage model into local message lists, separately for incoming
 * and sent messages. AddMessageDiff records a message's sent and accepted count changes, both of
 * which default to zero.
 */
using System.Collections.Generic;
using FenbeVex.Core.SocialSystem.Messages;

namespace FenbeVex.Core.SocialSystem.Messaging
{
    public interface IMessagesSyncModel
    {
        IEnumerable<SocialSystemMessage> SyncIncomingMessages(IMessagesStorageModel storageModel, IEnumerable<SocialSystemRemoteMessage> remoteMessages);
        IEnumerable<SocialSystemMessage> SyncSentMessages(IMessagesStorageModel storageModel, IEnumerable<SocialSystemRemoteMessage> remoteMessages);

        void AddMessageDiff(IMessagesStorageModel storageModel,
            SocialSystemMessage sourceMessage, int sentCount = 0, int acceptedCount = 0);
    }
}
