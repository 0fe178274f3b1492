/*
 * Presents the social data source through callback-style calls. Login, logout, invites, dress-up
 * items, messages and permission checks each report back with an IAct passed to onComplete. Friend
 * lists are returned directly, and two events signal a failed login or a forced logout.
 */
using System.Collections.Generic;
using FenbeVex.Core.Social.Common.Acts;
using System;
using FenbeVex.Core.SocialSystem.Messages;

namespace FenbeVex.Core.SocialSystem
{
    public interface ISocialSystemDataSourceProvider
    {
        event Action OnLoginFailed;
        event Action OnForceLogout;
        bool IsSocialSystemEnabled { get; }
        bool IsConnected { get; }
        string OwnFacebookUserName { get; }
        void Login(System.Action<IAct> onComplete);
        void Logout(System.Action<IAct> onComplete);
        void Invite(string[] ids, System.Action<IAct> onComplete);
        IList<SocialSystemProfile> GetFriends();
        IList<SocialSystemProfile> GetInvitableFriends();

        void SetDressUpItems(FriendsItems items, System.Action<IAct> onComplete);
        /// <summary>
        /// SetXPLevel takes no callback, so the caller gets no completion signal.
        /// </summary>
        void SetXPLevel(int XPLevel);

        void Send(SocialSystemMessage data, Action<IAct> onComplete);
        void CheckPermissions(Action<IAct> onComplete);
    }
}
