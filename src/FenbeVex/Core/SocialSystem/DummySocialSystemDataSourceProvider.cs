/*
 * Inert data source: it reports itself as not connected and not enabled, and returns an empty user
 * name. It ignores dress-up and XP updates without calling back. Friend queries, invites, login,
 * logout, permission checks, accepting and sending all throw NotImplementedException.
 */
using System;
using FenbeVex.Core.Social.Common.Acts;

namespace FenbeVex.Core.SocialSystem
{
    using Client;
    using Messages;
    using Store;

    public class DummySocialSystemDataSourceProvider : ISocialSystemDataSourceProvider
    {
        public event Action OnForceLogout;
        public event Action OnLoginFailed;

        public bool IsConnected
        {
            get
            {
                return false;
            }
        }

        public string OwnFacebookUserName
        {
            get
            {
                return string.Empty;
            }
        }

        public bool IsSocialSystemEnabled
        {
            get
            {
                return false;
            }
        }

        public System.Collections.Generic.IList<SocialSystemProfile> GetFriends()
        {
            throw new NotImplementedException();
        }

        public System.Collections.Generic.IList<SocialSystemProfile> GetInvitableFriends()
        {
            throw new NotImplementedException();
        }

        public void Invite(string[] ids, System.Action<IAct> onComplete)
        {
            throw new NotImplementedException();
        }

        public void Login(Action<IAct> onComplete)
        {
            // Clears every OnLoginFailed subscriber before throwing, so handlers attached earlier
            // are dropped.
            OnLoginFailed = null;
            throw new NotImplementedException();
        }

        public void Logout(Action<IAct> onComplete)
        {
            // Clears every OnForceLogout subscriber before throwing.
            OnForceLogout = null;
            throw new NotImplementedException();
        }

        public void CheckPermissions(Action<IAct> onComplete)
        {
            throw new NotImplementedException();
        }

        public void Accept(SocialSystemMessage message, Action<IAct> onComplete)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Does nothing and never calls onComplete, so a caller waiting on it gets no callback.
        /// </summary>
        public void SetDressUpItems(FriendsItems items, Action<IAct> onComplete = null)
        {
        }

        public void SetXPLevel(int XPLevel)
        {
        }

        public void Send(SocialSystemMessage data, System.Action<IAct> onComplete)
        {
            throw new NotImplementedException();
        }
    }
}
