/*
 * Builds the message-center entry for a friend who accepted an invitation, from one social
 * message. The constructor runs three steps in order. SetMessages stores the message and a first
 * title and profile. SetFriendNames then replaces the title, names and profiles using Messages.
 * SetRewards takes config.Game.friendInviteReward. Collecting passes the whole view model to
 * ApplyInviteFriendsRewardCommand.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FenbeVex.Core.SocialSystem;
using FenbeVex.Core.SocialSystem.Messages;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using Hollywood.Models;
using Hollywood.Configs;
using FenbeVex.Localization;
using FenbeVex.UserResourceEngine.Utils;

namespace Hollywood.Views.SocialSystem
{
    public class MessageCenterInviteFriendViewModel : MessageCenterItemViewModel, Injectable
    {
        #region InjectedProperties

        [Inject]
        private IResourceUtils resUtils;

        [Inject]
        private GlobalModel globalModel;

        [Inject]
        private Config config;

        [Inject]
        private ISocialSystemModel socialSystemModel;

        [Inject]
        private ILocalizationManager localizationManager;

        #endregion 

        public MessageCenterInviteFriendViewModel(SocialSystemMessage message)
        {
            this.Inject();

            //prepare data
            SetMessages(message);
            SetFriendNames();
            SetRewards();
        }

        #region Private

        private void SetMessages(SocialSystemMessage message)
        {
            this.Inject();
            // A null profile leaves Title, FriendProfiles and HighlightedStrings unset here, while
            // Messages is still set.
            SocialSystemProfile profile = socialSystemModel.GetProfile(message.uid);
            if (profile != null)
            {
                Title = string.Format(localizationManager.Get("messageCenterPopupView_coop_quest_reward"), profile.Name);
            }
            Messages = new SocialSystemMessage[] { message };
            if (profile != null)
            {
                FriendProfiles = new SocialSystemProfile[] { profile };
                HighlightedStrings = new string[] { profile.Name };
            }
        }

        private void SetFriendNames()
        {
            var friendNames = GetFriendNames();
            // The title is filled with the joined names from GetFriendNames, replacing the title
            // set in SetMessages.
            Title = string.Format(localizationManager.Get("messageCenterPopupView_friends_accepted_invitation"), friendNames);
            HighlightedStrings = new string[] { friendNames };
            // Gives one entry per message, holding whatever GetProfile returns, so an entry can be
            // null for a sender without a profile.
            FriendProfiles = Messages.Select((message, i) => socialSystemModel.GetProfile(message.uid)).ToArray();
        }

        /// <summary>
        /// Returns the distinct names of senders that have a profile, in message order, joined by a
        /// comma and a space; names X, Y, X give "X, Y". Empty or null Messages, or no known
        /// sender, give an empty string.
        /// </summary>
        private string GetFriendNames()
        {
            if (Messages == null || Messages.Length == 0)
            {
                return string.Empty;
            }

            StringBuilder builder = new StringBuilder();
            List<string> users = new List<string>();
            foreach (var message in Messages)
            {
                SocialSystemProfile profile = socialSystemModel.GetProfile(message.uid);
                if (profile == null)
                {
                    continue;
                }
                if (users.Contains(profile.Name))
                {
                    continue;
                }
                users.Add(profile.Name);
            }

            foreach (string name in users)
            {
                if (builder.Length > 0)
                {
                    builder.Append(", ");
                }
                builder.Append(name);
            }

            return builder.ToString();
        }

        private void SetRewards()
        {
            Transactions = config.Game.friendInviteReward;
        }

        #endregion

        #region MessageCenterItemViewModel

        public override Command ApplyCollectMessageCommand()
        {
            // The command receives the view model itself, not only Transactions.
            return new ApplyInviteFriendsRewardCommand(this);
        }
        #endregion

        #region MessageCenterItemViewModel

        public override bool RewardsPanelActive => true;
        public override bool OkButtonActive => true;
        public override bool InvitationRewardsActive => false;
        #endregion
    }
}
