/*
 * Holds the player's social state and runs login, logout and invites through the social data
 * source. Init loads the cached friend profiles and can start an automatic login after a short
 * delay. Each request raises OnSendRequest first and OnRequestSent when the provider answers,
 * while the LoginInProgress and InviteInProgress flags block a second request. After a login
 * succeeds, the model refreshes friend lists and syncs messages. It then uploads the player's
 * linked id, clothes, XP level and the auto-login setting through commands. Friend lists are kept
 * sorted, and the public getters return cloned copies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using FenbeVex.Utilities;
using FenbeVex.Core.Social.Backend.settings;
using FenbeVex.Core.Social.Common.Acts;
using FenbeVex.Core.SocialSystem.Messages;
using FenbeVex.Core.SocialSystem.FacebookClient;
using FenbeVex.Core.SocialSystem.Client;
using FenbeVex.Core.SocialSystem.Notifications;
using FenbeVex.IoC;
using FenbeVex.Controller;
using FenbeVex.Core.SocialSystem.Messaging;
using Hollywood.Configs;
using FenbeVex.Game.Characters;
using Assets.Hollywood.Views;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Core.SocialSystem.Profiles;

namespace FenbeVex.Core.SocialSystem
{
    public class SocialSystemModel : Injectable, ISocialSystemModel
    {
        // callbacks
        public event Action OnChanged;
        /// <summary>
        /// Raised with the provider's success and cancelled flags when a login or invite finishes.
        /// After a logout it is raised with (true, false) whatever the outcome.
        /// </summary>
        public event Action<bool, bool> OnRequestSent;
        public event Action OnSendRequest;

        // injected
        [Inject] readonly ISocialSystemDataSourceProvider dataSourceProvider;
        [Inject] readonly ISocialSystemPersistentModel persistentModel;
        [Inject] readonly IMessagesModel messageModel;
        [Inject] readonly ICommandExecutor commandExecutor;
        [Inject] readonly ITimeProvider timeProvider;
        [Inject] readonly IResourceUtils resUtils;
        [Inject] readonly ICharacterClothesModel characterClothes;
        [Inject] readonly Config config;
        [Inject] readonly ViewUtil viewUtil;
        [Inject] readonly IBackendServiceSettings backendServiceSettings;
        [Inject] readonly ISocialSystemClient client;
        [Inject] readonly ITrackingUtilities tracking;
        [Inject] readonly ISocialNotificationsModel notificationsModel;
        [Inject] readonly FenbeVex.Core.Social.Impl.Auth.IAuthModel authModel;

        public SocialSystemModel()
        {
            Friends = new List<SocialSystemProfile>();
            InvitableFriends = new List<SocialSystemProfile>();
            FriendsCooldownTimeLeft = 0;
        }

        public bool IsLoggedIn
        {
            get
            {
                return authModel.IsLoggedIn;
            }
        }

        private IList<SocialSystemProfile> friends;
        /// <summary>
        /// Returns generated profiles when UseFakeFriends is set. Otherwise it sorts the stored
        /// list in place and returns a copy of every profile, so callers cannot change the model's
        /// own list.
        /// </summary>
        public IList<SocialSystemProfile> Friends
        {
            get
            {
                if(UseFakeFriends) return FakeFriends(FakeFriendsAmount);

                SortFriendList();

                return Clone(friends);
            }
            private set
            {
                friends = value;
            }
        }

        private IList<SocialSystemProfile> invitableFriends;
        public IList<SocialSystemProfile> InvitableFriends
        {
            get
            {
                SortInvitableFriendsList();
                return Clone(invitableFriends);
            }
            private set
            {
                invitableFriends = value;
            }
        }

        public IList<SocialSystemMessage> NotNewMessages { get; private set; }

        /// <summary>
        /// Reads the internal list directly, so it sees entries before any sort or clone.
        /// </summary>
        public bool HasInvitableFriends
        {
            get { return invitableFriends.Count > 0; }
        }

        public bool HasFriends
        {
            get { return friends.Count > 0; }
        }

        public string OwnFacebookUserName
        {
            get { return dataSourceProvider.OwnFacebookUserName; }
        }

        public int FriendsCooldownTimeLeft {get; private set;}

        public List<MessageCenterItemViewModel> ViewModelList {get; set;}
        public uint InviteInstallsCount
        {
            get { return persistentModel.InviteInstallsCount; }
        }

        public bool UseFakeFriends { get; set; }
        public int FakeFriendsAmount { get; set; }

        public bool FirstLoginCollected { get; set; }

        public bool LoginInProgress { get; private set; }
        public bool InviteInProgress { get; private set; }

        /// <summary>
        /// CheckPermissions requires every entry here to be granted. A logged-in user missing any
        /// of them is forced to log out.
        /// </summary>
        public static readonly string[] ExpectedPermissions =
        {
            "user_friends", "email"
        };

        public void Init()
        {
            // Runs before notificationsModel.Init because that call is given the friends list
            // itself. Later refreshes clear and refill that same list object, so the notifications
            // model keeps seeing current data.
            UpdateFriendProfiles();

            notificationsModel.Init(friends, messageModel, this, config.Game);

            if(persistentModel.UseAutologin)
            {
                // Use a delay to ensure loading screen doesn't cover login dialog
                CoroutineExecutor.StartCoroutine(DelayedAutoLogin());
            }
        }

        public void Uninit()
        {
            // Clears both friend lists and removes the handlers that watch for forced logout and
            // failed logins.
            Clear();

            messageModel.OnForceLogout -= OnForceLogout;
            dataSourceProvider.OnForceLogout -= OnForceLogout;
            dataSourceProvider.OnLoginFailed -= OnLoginFailed;
        }

        public void CheckForNotifications(bool grindquestWasCoop)
        {
        }

        public void Login()
        {
            // A login already in progress makes this call do nothing.
            if(LoginInProgress) return;

            // Handlers are removed before they are added, so repeated logins keep one
            // subscription each.
            client.OnForceLogout -= OnForceLogout;
            client.OnForceLogout += OnForceLogout;

            dataSourceProvider.OnForceLogout -= OnForceLogout;
            dataSourceProvider.OnForceLogout += OnForceLogout;
            dataSourceProvider.OnLoginFailed -= OnLoginFailed;
            dataSourceProvider.OnLoginFailed += OnLoginFailed;

            OnSendRequest.Dispatch();

            LoginInProgress = true;
            // A timer that clears the in-progress flags after 5 seconds even if the provider never
            // answers.
            CoroutineExecutor.StartCoroutine(DelayedInProgressUpdates());

            dataSourceProvider.Login((act) =>
            {
                if(act.Success && !act.Cancelled)
                {
                    // Profiles are refreshed before messages sync and before OnChanged fires, so
                    // listeners see the new friend list.
                    UpdateProfilesFromDataSourceProvider();

                    NotNewMessages = new List<SocialSystemMessage>();

                    messageModel.SyncMessages().TriggerOnComplete<IAct>(action =>
                    {
                        OnChanged.Dispatch();
                    });

                    // SetLinkedUserId can log the user out again if the Facebook account differs
                    // from the one already linked.
                    SetLinkedUserId();
                    SetDressUpItems(null);
                    SetXPLevel(resUtils.GetValue(FenbeVex.Enums.GameResourceEnum.Experience));
                    SetAutoLogin(true);

                    tracking.FacebookConnect(true);
                }
                else
                {
                    // A failed or cancelled login turns auto-login off, so it is not tried again
                    // on the next start.
                    SetAutoLogin(false);
                }
                LoginInProgress = false;
                OnRequestSent.Dispatch(act.Success, act.Cancelled);
            });
        }

        public void Logout()
        {
            // Auto-login is turned off right away, before the provider answers.
            SetAutoLogin(false);

            OnSendRequest.Dispatch();

            dataSourceProvider.Logout((act) =>
            {
                // Once the provider answers, the lists are cleared and both in-progress flags
                // reset.
                Clear();
                OnRequestSent.Dispatch(true, false);
                LoginInProgress = false;
                InviteInProgress = false;
                OnChanged.Dispatch();

                tracking.FacebookConnect(false);
            });
        }

        public void Invite(string[] ids)
        {
            if(InviteInProgress) return;
            InviteInProgress = true;
            CoroutineExecutor.StartCoroutine(DelayedInProgressUpdates());
            OnSendRequest.Dispatch();

            // Tracking records only invites that succeeded and were not cancelled. Either way, the
            // flag is cleared when the answer arrives.
            dataSourceProvider.Invite(ids, act =>
            {
                OnRequestSent.Dispatch(act.Success, act.Cancelled);
                InviteInProgress = false;

                if(act.Success && !act.Cancelled)
                {
                    tracking.InviteSent();
                }
            });
        }

        public void RetrievePermissions(Action callback)
        {
            // The callback runs only when the permission check itself succeeds. On failure it is
            // never invoked.
            dataSourceProvider.CheckPermissions(act =>
            {
                if (act.Success)
                {
                    bool valid = CheckPermissions(act);
                    if (!valid && IsLoggedIn)
                    {
                        ForceLogout();
                    }

                    callback.Dispatch();
                }
            });
        }

        public SocialSystemProfile GetProfile(string userId)
        {
            // While the friend list is empty, as before any refresh, the profile comes from the
            // persistent cache. Otherwise only the live list is searched. Either way a clone is
            // returned, or null if no profile is found.
            if(friends.Count == 0 && persistentModel.Profiles.Keys.Contains(userId))
            {
                // Friend data is not refreshed - retrieve cached profile
                SocialSystemProfile result = persistentModel.Profiles[userId];
                return result.Clone();
            }
            SocialSystemProfile profile = friends.Find(x => { return x.UserId == userId; });
            return profile != null ? profile.Clone() : null;
        }

        /// <returns>Denotes whether a specific user is among the friends list</returns>
        public bool ProfileExists(string userId)
        {
            // Searches only the live list, so it returns false for cached profiles while the list
            // is empty.
            SocialSystemProfile profile = friends.Find(x => { return x.UserId == userId; });
            return profile != null ? true : false;
        }

        public void SendFriendRewards(string[] ids, int questId, int friendAmount)
        {
            // Does nothing when logged out or given null ids. Otherwise it sends one quest-reward
            // message per id, with the quest id as the key.
            if(!IsLoggedIn || ids == null) return;

            foreach(string uid in ids)
            {
                dataSourceProvider.Send(new SocialSystemMessage
                {
                    uid = uid,
                    category = SocialSystemMessageCategory.friends,
                    type = SocialSystemMessageType.questReward,
                    key = questId.ToString(),
                }, null);
            }

            // Tracked once per call with the friendAmount the caller passes, not the number of
            // ids.
            tracking.CoopQuestCollect(questId.ToString(), friendAmount);
        }

        public void SetDressUpItems(FriendsItems items, Action<IAct> onComplete = null)
        {
            // Passing null uploads what the player character is wearing now: its items and colors
            // from its character config, plus everything bought.
            if(items != null)
            {
                dataSourceProvider.SetDressUpItems(items, onComplete);
            }
            else
            {
                var wornItems = characterClothes.GetItemsForCharacter(config.Characters.GetCharacterConfig("CharacterData_PlayerF"));
                var wornColors = characterClothes.GetColorsForCharacter(config.Characters.GetCharacterConfig("CharacterData_PlayerF"));
                var wornBoughtItems = characterClothes.BoughtItems;
                var wornBoughtColors = characterClothes.BoughtColors;

                var wornBoth = new FriendsItems { wornItems = wornItems, wornColors = wornColors, boughtItems = wornBoughtItems, boughtColors = wornBoughtColors };
                dataSourceProvider.SetDressUpItems(wornBoth, onComplete);
            }
        }

        public void SetXPLevel(int XPLevel)
        {
            dataSourceProvider.SetXPLevel(XPLevel);
        }

        private IList<T> Clone<T>(IList<T> listToClone) where T: Patterns.Clone.ICloneable<T>
        {
            return listToClone.Select(item => item.Clone()).ToList();
        }

        IEnumerator DelayedAutoLogin()
        {
            // The 0.8 second wait keeps the loading screen from covering the login dialog.
            yield return new WaitForSeconds(0.8f);

            // The handler is added on every retry too and removes itself on the result, so only
            // the login it was added for gets feedback.
            OnRequestSent += OnRequestSentHandler;
            Login();
        }

        /// <summary>
        /// Removes itself on the first result it gets, then shows feedback for that result after a
        /// delay.
        /// </summary>
        void OnRequestSentHandler(bool success, bool cancelled)
        {
            OnRequestSent -= OnRequestSentHandler;
            CoroutineExecutor.StartCoroutine(DelayedLoginFeedback(success, cancelled));
        }

        IEnumerator DelayedLoginFeedback(bool success, bool cancelled)
        {
            yield return new WaitForSeconds(0.3f);
            // Only a cancelled login that did not succeed shows the retry popup. Choosing retry
            // hooks the handler again and starts another Login, and auto-login is switched off.
            if(cancelled && !success)
            {
                viewUtil.ShowLoginCancelledFailCoopQuestsPopup(IsLoggedIn, () =>
                {
                    OnRequestSent += OnRequestSentHandler;
                    Login();
                });
                SetAutoLogin(false);
            }
        }

        bool CheckPermissions(IAct act)
        {
            // Expects a CheckPermissionsAct. For example, if only "email" is granted,
            // "user_friends" is missing and the result is false.
            var permissionsAct = act as CheckPermissionsAct;
            foreach (var permission in ExpectedPermissions)
            {
                if (!permissionsAct.GrantedPermissions.Contains(permission))
                {
                    return false;
                }
            }
            return true;
        }

        void UpdateProfilesFromDataSourceProvider()
        {
            var friendList = dataSourceProvider.GetFriends();
            var invitableFriendList = dataSourceProvider.GetInvitableFriends();
            // The command stores the fetched friends in the persistent model. UpdateFriendProfiles
            // then rebuilds the live list from that model and clears the invitable list. So the
            // invitable friends must be added after it runs.
            var cmd = new UpdateProfilesCommand(friendList);
            commandExecutor.Execute(cmd);

            UpdateFriendProfiles();

            foreach(var invitableFriend in invitableFriendList)
            {
                invitableFriends.Add(invitableFriend);
            }

            SortInvitableFriendsList();
        }

        void UpdateFriendProfiles()
        {
            friends.Clear();
            invitableFriends.Clear();

            foreach(var profilePair in persistentModel.Profiles)
            {
                friends.Add(profilePair.Value);
            }

            SortFriendList();
        }

        void SortInvitableFriendsList()
        {
            invitableFriends.Sort(InvitableFriendComparer);
        }

        /// <summary>
        /// Lowest level first, then by name. For example, levels 3 and 5 put the level 3 friend
        /// first, and equal levels fall back to alphabetical order.
        /// </summary>
        int InvitableFriendComparer(SocialSystemProfile first, SocialSystemProfile second)
        {
            int result = first.Level.CompareTo(second.Level);
            if(result != 0) return result;
            return first.Name.CompareTo(second.Name);
        }

        void SortFriendList()
        {
            friends.Sort(FriendComparer);
        }

        /// <summary>
        /// Earliest gifting cooldown first, then the most recently online, then the lowest level.
        /// For example, with equal cooldowns, a friend last online at 200 comes before one at 100,
        /// because the arguments are compared in reverse order.
        /// </summary>
        int FriendComparer(SocialSystemProfile first, SocialSystemProfile second)
        {
            int result;
            result = first.GiftingCoolDownAtTime.CompareTo(second.GiftingCoolDownAtTime);
            if(result != 0) return result;
            result = second.LastOnlineAtTime.CompareTo(first.LastOnlineAtTime);
            if(result != 0) return result;
            return first.Level.CompareTo(second.Level);
        }

        void Clear()
        {
            friends.Clear();
            invitableFriends.Clear();
        }

        void SetAutoLogin(bool value)
        {
            var cmd = new SetAutoLoginCommand(value);
            commandExecutor.Execute(cmd);
        }

        void SetLinkedUserId()
        {
            string facebookUserId = backendServiceSettings.FacebookUserID;
            string facebookUserName = backendServiceSettings.FacebookUserName;
            // Stores the Facebook id when it matches the linked id or nothing is linked yet. A
            // different account is logged out and a popup shows the rejected name.
            bool userIdsAreEqual = (facebookUserId == persistentModel.LinkedUserID  || string.IsNullOrEmpty(persistentModel.LinkedUserID));
            if (userIdsAreEqual)
            {
                var cmd = new SetLinkedUserInfoCommand(facebookUserId, facebookUserName);
                commandExecutor.Execute(cmd);
            }
            else
            {
                Logout();
                viewUtil.ShowLinkedUserLoginFailedPopup(facebookUserName);
                LoginInProgress = false;
            }
        }

        /// <summary>
        /// Handler for forced-logout events from the client and the data source. It logs out and
        /// tells the player.
        /// </summary>
        void OnForceLogout()
        {
            ForceLogout();
            viewUtil.ShowForceLogoutPopup();
        }

        /// <summary>
        /// Shows the login-failed popup and releases both in-progress flags so new requests can
        /// start.
        /// </summary>
        void OnConnectionLost()
        {
            viewUtil.ShowLoginFailedPopup();
            InviteInProgress = false;
            LoginInProgress = false;
        }

        /// <summary>
        /// Logs out and shows the name of the user already linked to this save.
        /// </summary>
        void OnLoginFailed()
        {
            ForceLogout();
            viewUtil.ShowLinkedUserLoginFailedPopup(persistentModel.LinkedUserName);
        }

        void ForceLogout()
        {
            // Calls Logout only if the Facebook SDK reports a session. The flags and auto-login
            // are reset either way.
            if(FB.IsLoggedIn)
            {
                Logout();
            }

            LoginInProgress = false;
            InviteInProgress = false;

            SetAutoLogin(false);
        }

        IList<SocialSystemProfile> FakeFriends(int amount)
        {
            var friendsList = new List<SocialSystemProfile>();
            var utils = new SocialSystemProfileUtils(timeProvider);
            // Makes profiles with ids "0" up to amount-1, sorted by the utility's comparer. An
            // amount of 0 or less gives an empty list.
            for(int i = 0; i < amount; i++)
            {
                var id = i.ToString();
                friendsList.Add(utils.GetFakeProfile(id));
            }
            friendsList.Sort(utils.Compare);
            return friendsList;
        }

        /// <summary>
        /// Clears both flags after 5 seconds, whether or not the request has finished.
        /// </summary>
        IEnumerator DelayedInProgressUpdates()
        {
            yield return new WaitForSeconds(5f);
            InviteInProgress = false;
            LoginInProgress = false;
        }
    }
}
