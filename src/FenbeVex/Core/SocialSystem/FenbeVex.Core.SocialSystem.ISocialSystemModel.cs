/*
 * Declares the game-facing social model. It exposes login state, in-progress flags, friend and
 * invitable lists, stored messages, fake-friend settings and the invite install count. Login,
 * Logout and Invite return nothing, so callers watch the progress flags and the OnChanged,
 * OnSendRequest and OnRequestSent events instead. Only SetDressUpItems and RetrievePermissions
 * take completion callbacks, and profiles are looked up by Facebook id.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using FenbeVex.Core.Social.Common.Acts;
using FenbeVex.Core.SocialSystem.Messages;
using FenbeVex.DataStructures;
using UnityEngine;

namespace FenbeVex.Core.SocialSystem
{
    public interface ISocialSystemModel
    {
        event Action OnChanged;
        event Action<bool, bool> OnRequestSent;
        event Action OnSendRequest;

        bool IsLoggedIn { get; }
        bool HasFriends { get; }
        bool HasInvitableFriends { get; }
        bool LoginInProgress { get; }
        bool InviteInProgress { get; }
        bool UseFakeFriends { get; set; }
        bool FirstLoginCollected { get; set; }
        int FakeFriendsAmount { get; set; }
        string OwnFacebookUserName { get; }
        IList<SocialSystemProfile> Friends { get; }
        IList<SocialSystemProfile> InvitableFriends { get; }
        IList<SocialSystemMessage> NotNewMessages { get; }
        int FriendsCooldownTimeLeft { get; }
        uint InviteInstallsCount { get; }

        void Init();
        void Uninit();
        /// <summary>
        /// wasCoop is the same flag that ISocialNotificationsModel.Update(bool wasCoop) takes.
        /// </summary>
        void CheckForNotifications(bool wasCoop);
        void Login();
        void Logout();
        void Invite(string[] ids);
        void RetrievePermissions(Action callback);

        void SendFriendRewards(string[] ids, int questId, int friendAmount);

        // Gets the profile for the given facebook ID
        SocialSystemProfile GetProfile(string facebookId);

        // Check if a profile with the given facebook ID exists
        bool ProfileExists(string facebookId);

        /// <summary>
        /// Same signature as the data source provider's SetDressUpItems, with completion reported
        /// through an IAct.
        /// </summary>
        void SetDressUpItems(FriendsItems items, System.Action<IAct> onComplete);
        void SetXPLevel(int XPLevel);
    }
}
