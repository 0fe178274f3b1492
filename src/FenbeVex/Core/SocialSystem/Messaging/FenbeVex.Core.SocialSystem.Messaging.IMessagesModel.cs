/*
 * Keeps the message list and wraps each server operation (sync, send, accept and reject) in an
 * IAct for the caller to track. It raises OnMessagesUpdated and OnForceLogout and is disposable.
 * Fake coop, invite and gift counts sit beside a UseFakeMessages switch, along with a settable
 * list of message center view models.
 */
using System;
using System.Collections.Generic;
using Hollywood.Views.SocialSystem;
using FenbeVex.Core.Social.Common.Acts;
using FenbeVex.Core.SocialSystem.Messages;

namespace FenbeVex.Core.SocialSystem.Messaging
{
    public interface IMessagesModel : IDisposable
    {
        IList<SocialSystemMessage> Messages { get; }
        IAct SyncMessages();
        IAct SendMessage(SocialSystemMessage message);
        /// <summary>
        /// Accept and Reject take an explicit amount, while AcceptMessageWithMaxAmount takes none.
        /// </summary>
        IAct AcceptMessage(SocialSystemMessage message, int amount);
        IAct RejectMessage(SocialSystemMessage message, int amount);
        IAct AcceptMessageWithMaxAmount(SocialSystemMessage message);
        void UpdateMessages();

        bool UseFakeMessages { get; set; }
        int FakeCoopCount { get; set; }
        int FakeInviteCount { get; set; }
        int FakeGiftCount { get; set; }
        List<Hollywood.Views.SocialSystem.MessageCenterItemViewModel> ViewModelList { get; set; }
        event Action OnMessagesUpdated;
        event Action OnForceLogout;
    }
}
