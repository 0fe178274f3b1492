/*
 * Builds the message-center entry for gift messages. The constructor injects services and groups
 * messages by sender user id into fields that the private helpers share. When at least one sender
 * has a profile, it keeps one message per sender, sets the title and names, and creates a single
 * reward transaction. That reward is the configured gift resource, with
 * gameConfig.giftTransaction.minValue counted once per distinct sender, not once per message.
 * Collecting passes the transaction to ApplyGiftRewardCommand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenbeVex.Core.SocialSystem;
using FenbeVex.Core.SocialSystem.Messages;
using FenbeVex.Localization;
using FenbeVex.Game.Clothes;
using FenbeVex.Game.Characters;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using Hollywood.Configs;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.UserResourceEngine.Models;

namespace Hollywood.Views.SocialSystem
{
    public class MessageCenterGiftViewModel : MessageCenterItemViewModel, Injectable
    {
        #region InjectedProperties

        [Inject]
        private ILocalizationManager localizationManager;

        [Inject]
        private IClothesLibrary clothesLib;

        [Inject]
        private ICharacterClothesModel characterClothesModel;

        [Inject]
        private ISocialSystemModel socialSystemModel;

        [Inject]
        private IResourceUtils resUtils;

        [Inject]
        private FenbeVex.Configs.GameConfig gameConfig;

        #endregion

        /// <summary>
        /// Maps a sender user id to that sender's messages. CreateMessagesMap fills it and the
        /// later setup steps read it.
        /// </summary>
        private Dictionary<string, IList<SocialSystemMessage>> messagesMap;
        /// <summary>
        /// Holds the distinct sender profiles in first-message order; its count decides which title
        /// is used.
        /// </summary>
        private List<SocialSystemProfile> profiles;

        public MessageCenterGiftViewModel(IList<SocialSystemMessage> messages)
        {
            // Must come first, because CreateMessagesMap reads socialSystemModel.
            this.Inject();

            //create necessary structures
            CreateMessagesMap(messages);

            //prepare data
            if (messagesMap.Count > 0 && profiles.Count > 0)
            {
                // Reached only when some sender has a profile; otherwise this class leaves
                // Messages, Title and Transactions unassigned.
                PrepareMessages(messagesMap);
                SetupProfileNames(profiles, messagesMap);
                Transactions = new GameResourceTransaction[] { GetAllTransactions(messagesMap) };
            }
        }

        #region Private

        private void CreateMessagesMap(IList<SocialSystemMessage> messages)
        {
            messagesMap = new Dictionary<string, IList<SocialSystemMessage>>();
            profiles = new List<SocialSystemProfile>();
            foreach (var message in messages)
            {
                // Messages from senders without a profile are dropped entirely, so they neither
                // count as a sender nor reach Messages.
                var profile = socialSystemModel.GetProfile(message.uid);
                if (profile != null)
                {
                    if (messagesMap.Keys.Contains(profile.UserId))
                    {
                        messagesMap[profile.UserId].Add(message);
                    }
                    else
                    {
                        messagesMap.Add(profile.UserId, new List<SocialSystemMessage>() { message });
                        profiles.Add(profile);
                    }
                }
            }
        }

        /// <summary>
        /// Remove all the but one message for each friend
        /// </summary>
        private void PrepareMessages(Dictionary<string, IList<SocialSystemMessage>> messagesMap)
        {
            List<SocialSystemMessage> result = new List<SocialSystemMessage>();
            foreach (var pair in messagesMap)
            {
                // First() has a message to return, because every list in the map is created
                // holding one message.
                result.Add(pair.Value.First());
            }

            Messages = result.ToArray();
        }

        /// <summary>
        /// Keeps up to three profiles and names, then picks the title by sender count. One to four
        /// senders use the matching _1 to _4 text. The default branch is reached only for five or
        /// more, since the constructor excludes zero, and uses 3andothers with the count beyond
        /// three; six senders show three names and 3.
        /// </summary>
        private void SetupProfileNames(IList<SocialSystemProfile> profiles, Dictionary<string, IList<SocialSystemMessage>> messagesMap)
        {
            //create maximum 3 tags
            if (profiles.Count >= 3)
            {
                FriendProfiles = profiles.Take(3).ToArray();
                HighlightedStrings = FriendProfiles.Select(x => x.Name).ToArray();
            }
            else
            {
                //create maximum 2 tags
                FriendProfiles = profiles.ToArray();
                HighlightedStrings = profiles.Select(x => x.Name).ToArray();
            }

            switch (profiles.Count)
            {
                case 4:
                    // The _4 text receives three names plus 4 - 3 = 1 as the remaining count.
                    Title = string.Format(localizationManager.Get("messageCenterPopupView_gift_4"), HighlightedStrings[0], HighlightedStrings[1], HighlightedStrings[2], profiles.Count() - 3);
                    break;
                case 3:
                    Title = string.Format(localizationManager.Get("messageCenterPopupView_gift_3"), HighlightedStrings[0], HighlightedStrings[1], HighlightedStrings[2]);
                    break;
                case 2:
                    Title = string.Format(localizationManager.Get("messageCenterPopupView_gift_2"), HighlightedStrings[0], HighlightedStrings[1]);
                    break;
                case 1:
                    Title = string.Format(localizationManager.Get("messageCenterPopupView_gift_1"), HighlightedStrings[0]);
                    break;
                default:
                    Title = string.Format(localizationManager.Get("messageCenterPopupView_gift_3andothers"), HighlightedStrings[0], HighlightedStrings[1], HighlightedStrings[2], (profiles.Count) - 3);
                    break;
            }
        }


        /// <summary>
        /// Adds minValue once per map key, so the amount follows the number of distinct senders.
        /// For example, three senders and a minValue of 5 give one transaction of 15. Repeated
        /// gifts from one sender still count once.
        /// </summary>
        private GameResourceTransaction GetAllTransactions(Dictionary<string, IList<SocialSystemMessage>> messagesMap)
        {
            int giftDiamond = 0;

            foreach (string key in messagesMap.Keys)
            {
                giftDiamond += gameConfig.giftTransaction.minValue;
            }

            return new GameResourceTransaction(gameConfig.giftTransaction.resource, giftDiamond);
        }

        #endregion

        #region MessageCenterItemViewModel

        public override Command ApplyCollectMessageCommand()
        {
            return new ApplyGiftRewardCommand(Transactions);  
        }

        #endregion

        #region MessageCenterItemViewModel

        public override bool RewardsPanelActive => true;
        public override bool GoThereButtonActive => false;
        public override bool OkButtonActive => true;

        #endregion
    }
}
