/*
 * Builds social notifications from the friends list, messages model, social model and game config
 * passed to Init. Update refreshes them using the coop flag, and OnUpdate is raised.
 */
using System;
using System.Collections.Generic;
using FenbeVex.Configs;
using FenbeVex.Core.SocialSystem.Messaging;

namespace FenbeVex.Core.SocialSystem.Notifications
{
    public interface ISocialNotificationsModel
    {
        event Action OnUpdate;
        IList<SocialNotification> Notifications { get; set; }
        void Init(IList<SocialSystemProfile> friends, IMessagesModel messagesModel, ISocialSystemModel socialSystemModel, GameConfig config);
        void Update(bool wasCoop);
    }
}
