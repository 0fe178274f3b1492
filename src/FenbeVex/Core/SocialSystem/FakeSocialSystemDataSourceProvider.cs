namespace FenbeVex.Core.SocialSystem
{
    using System;
    using System.Collections;
    using Messages;
    using Store;
    using FenbeVex.Core.Social.Backend.settings;
    using FenbeVex.IoC;
    using UnityEngine;
    using Hollywood.Configs;
    using FenbeVex.Utilities;
    using FacebookClient;
    using Core.Social.Common.Acts;

    public class FakeSocialSystemDataSourceProvider : ISocialSystemDataSourceProvider
    {
        public event Action OnForceLogout;
        public event Action OnLoginFailed;

        [Inject]
        private ITimeProvider timeProvider;
        [Inject]
        private Config config;
        [Inject]
        private IBackendServiceSettings backendServiceSettings;

        public bool IsSocialSystemEnabled
        {
            get
            {
                return false;
            }
        }

        public bool IsConnected { get { return false; } }

        public string OwnFacebookUserName
        {
            get
            {
                return string.Empty;
            }
        }

        public void Login(Action<IAct> onComplete)
        {
            // Assigning with = replaces any existing subscribers, so handlers attached before
            // Login are discarded.
            OnForceLogout = () =>
            {
                Debug.Log("Force LogOut");
            };

            OnLoginFailed = () =>
            {
                Debug.Log("Login Failed");
            };

            (backendServiceSettings as BackendServiceSettings).ApplicationUserId = "100";

            // onComplete runs about one second later on the coroutine, not during this call.
            CoroutineExecutor.StartCoroutine(DelayedFakeFunc(onComplete, true));
        }

        public void Logout(Action<IAct> onComplete)
        {
            CoroutineExecutor.StartCoroutine(DelayedFakeFunc(onComplete, true));
        }

        public void Invite(string[] ids, Action<IAct> onComplete)
        {
            CoroutineExecutor.StartCoroutine(DelayedFakeFunc(onComplete, true));
        }

        public void Accept(SocialSystemMessage message, Action<IAct> onComplete)
        {
            CoroutineExecutor.StartCoroutine(DelayedFakeFunc(onComplete, true));
        }

        public void CheckPermissions(Action<IAct> onComplete)
        {
            CoroutineExecutor.StartCoroutine(DelayedFakeFunc(onComplete, true));
        }

        public void SetDressUpItems(FriendsItems items, Action<IAct> onComplete = null)
        {
            // The caller's onComplete is not passed on, so this call does not invoke it.
            CoroutineExecutor.StartCoroutine(DelayedFakeFunc(null, true));
        }

        public void SetXPLevel(int level)
        {
            CoroutineExecutor.StartCoroutine(DelayedFakeFunc(null, true));
        }

        public System.Collections.Generic.IList<SocialSystemProfile> GetFriends()
        {
            var result = new System.Collections.Generic.List<SocialSystemProfile>();
            SocialSystemProfileUtils socialSystemProfileUtils = new SocialSystemProfileUtils(timeProvider);
            // Ids run from 0 to 9 as strings, giving ten profiles before sorting.
            for (int i = 0; i < 10; ++i)
            {
                string id = i.ToString();
                result.Add(socialSystemProfileUtils.GetFakeProfile(id));
            }

            result.Sort(socialSystemProfileUtils.Compare);

            return result;
        }

        public System.Collections.Generic.IList<SocialSystemProfile> GetInvitableFriends()
        {
            // Returns the same ten generated profiles, built afresh in a new list on each call.
            return GetFriends();
        }

        public ISocialInviteRewardModel GetRewardModel()
        {
            var result = new SocialInviteRewardModel(1, config.Game.inviteFriendsRewardConfigs);
            // Inject fills the model's own dependencies before it is returned.
            result.Inject();
            return result;
        }

        /// <summary>
        /// Does nothing, and onComplete is not called.
        /// </summary>
        public void Send(SocialSystemMessage data, Action<IAct> onComplete)
        {
        }

        /// <summary>
        /// Every caller in this class passes true, so the FailAct branch is never taken from here.
        /// </summary>
        IEnumerator DelayedFakeFunc(Action<IAct> onComplete, bool sucess)
        {
            // WaitForSeconds counts scaled game time, so the delay stretches or stops with
            // Time.timeScale.
            yield return new WaitForSeconds(1f);
            if(sucess)
            {
                onComplete.Dispatch(AbstractAct.SuccessAct);
            }
            else
            {
                onComplete.Dispatch(AbstractAct.FailAct);
            }
        }
    }
}
