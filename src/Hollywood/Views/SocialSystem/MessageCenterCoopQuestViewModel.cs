/*
 * Builds the message-center entry for co-op quest reward messages. The constructor injects its
 * services and groups the incoming messages by the sender profile's user id, skipping messages
 * whose sender has no profile. It then fills FriendProfiles, HighlightedStrings and Title from the
 * grouped senders. Transactions come from each quest's friend bonus rewards, summed per resource.
 * Collecting hands the summed Transactions to ApplyCoopQuestRewardCommand.
 */
using System;
using System.Collections.Generic;
using FenbeVex.Core.SocialSystem;
using FenbeVex.Core.SocialSystem.Messages;
using FenbeVex.Localization;
using UnityEngine;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using Hollywood.Configs;
using FenbeVex.Utilities;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.Utilities.RandomGenerators;
using FenbeVex.RewadsSystem;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.Game.QuestSystem.Utilities;

namespace Hollywood.Views.SocialSystem
{
    public class MessageCenterCoopQuestViewModel : MessageCenterItemViewModel, Injectable
    {
        #region InjectedProperties

        [Inject]
        private ILocalizationManager localizationManager;

        [Inject]
        private Config config;

        [Inject]
        private IResourceUtils resUtils;

        [Inject]
        private IGameResourceCollection allGameResources;

        [Inject]
        private ITrackingUtilities trackUtils;

        [Inject]
        private IRandomGenerator random;

        [Inject]
        private RewardsSystemUtils rewardUtils;

        [Inject]
        private IGameResourceModel gameResourceModel;

        [Inject]
        private ISocialSystemModel socialSystemModel;

        #endregion

        public MessageCenterCoopQuestViewModel(IList<SocialSystemMessage> messages)
        {
            // Fills the [Inject] fields. It has to run first, because every later step in the
            // constructor reads socialSystemModel, config or localizationManager.
            this.Inject();

            //create necessary structures
            Dictionary<string, IList<SocialSystemMessage>> messagesMap = new Dictionary<string, IList<SocialSystemMessage>>();
            List<SocialSystemProfile> profiles = new List<SocialSystemProfile>();
            foreach (var message in messages)
            {
                // A message whose sender has no profile gets no place in the map or the profile
                // list, so it adds no name and no reward.
                var profile = socialSystemModel.GetProfile(message.uid);
                if (profile != null)
                {
                    // A profile is added only the first time its user id appears, so the list
                    // holds each sender once, in the order of their first message.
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

            //prepare data
            Messages = messages.ToArray();
            // Messages, set just above, keeps every incoming message, including those from unknown
            // senders. The title and rewards use only the grouped senders.
            SetupProfileNames(profiles, messagesMap);
            Transactions = GetAccumulatedFriendRewards(GetAllTransactions(messagesMap));
        }

        #region MessageCenterItemViewModel

        public override Command ApplyCollectMessageCommand()
        {
            return new ApplyCoopQuestRewardCommand(Transactions);
        }

        public override bool RewardsPanelActive => true;
        public override bool OkButtonActive => true;

        #endregion

        #region Private

        /// <summary>
        /// Walks every grouped message and reads its key as a quest id. It asks that quest's config
        /// for its rewards and turns them into friend bonus rewards, concatenating them all into
        /// one array. The array starts empty, so with no usable message the result is an empty
        /// array, not null.
        /// </summary>
        private GameResourceTransaction[] GetAllTransactions(Dictionary<string, IList<SocialSystemMessage>> messagesMap)
        {
            GameResourceTransaction[] transactions = new GameResourceTransaction[0];
            foreach (string key in messagesMap.Keys)
            {
                foreach (SocialSystemMessage message in messagesMap[key])
                {
                    // int.Parse throws if the key is not a whole number, and the exception leaves
                    // the constructor.
                    QuestConfig questConfig = this.config.QuestCollection.GetQuestById(int.Parse(message.key));
                    GameResourceTransaction[] rewards = questConfig.GetRewards(true, 1.0f, config.GameResources, config.Game, resUtils, rewardUtils, gameResourceModel, random, questConfig.relationshipCharacter);
                    // A null reward list skips only this message; the other messages still
                    // contribute.
                    if (rewards == null)
                    {
                        continue; //shared coop quest already done
                    }

                    QuestBonusRewardModel questBonusRewardModel = new QuestBonusRewardModel(rewards, questConfig, config.Game.coopQuests);
                    transactions = transactions.Concat(questBonusRewardModel.GetFriendBonusRewards()).ToArray();
                }

            }

            return transactions;
        }

        /// <summary>
        /// Keeps at most three profiles and their names, in first-message order, and picks the
        /// title by the number of distinct senders. Five senders use the 3andothers text with three
        /// names and 5 - 3 = 2. Four use the _4 text with three names and 1. Three use the _3 text.
        /// </summary>
        private void SetupProfileNames(IList<SocialSystemProfile> profiles, Dictionary<string, IList<SocialSystemMessage>> messagesMap)
        {
            //create maximum 3 tags
            if (profiles.Count >= 3)
            {
                SocialSystemProfile[] first3Friends = profiles.Take(3).ToArray();
                FriendProfiles = first3Friends;
                HighlightedStrings = first3Friends.Select(x => x.Name).ToArray();

                if (profiles.Count > 4)
                {
                    Title = string.Format(localizationManager.Get("messageCenterPopupView_coop_quest_reward_3andothers"), HighlightedStrings[0], HighlightedStrings[1], HighlightedStrings[2], profiles.Count() - 3);
                }
                else if (profiles.Count == 4)
                {
                    Title = string.Format(localizationManager.Get("messageCenterPopupView_coop_quest_reward_4"), HighlightedStrings[0], HighlightedStrings[1], HighlightedStrings[2], profiles.Count() - 3);
                }
                else
                {
                    Title = string.Format(localizationManager.Get("messageCenterPopupView_coop_quest_reward_3"), HighlightedStrings[0], HighlightedStrings[1], HighlightedStrings[2]);
                }
            }
            else
            {
                //create maximum 2 tags
                FriendProfiles = profiles.ToArray();
                HighlightedStrings = profiles.Select(x => x.Name).ToArray();

                if (profiles.Count == 2)
                {
                    Title = string.Format(localizationManager.Get("messageCenterPopupView_coop_quest_reward_2"), HighlightedStrings[0], HighlightedStrings[1]);
                }
                else if (profiles.Count >= 1)
                {
                    Title = string.Format(localizationManager.Get("messageCenterPopupView_coop_quest_reward_1"), HighlightedStrings[0]);
                }
                else
                {
                    // With no sender profile both arrays are empty, so the single-name text is
                    // filled with the literal "0" instead of a name.
                    Title = string.Format(localizationManager.Get("messageCenterPopupView_coop_quest_reward_1"), "0");
                }
            }
        }

        /// <summary>
        /// Sums the values per resource config and returns one new transaction for each distinct
        /// resource. For example, coins 10, gems 2 and coins 5 become coins 15 and gems 2. An empty
        /// input gives an empty array.
        /// </summary>
        private GameResourceTransaction[] GetAccumulatedFriendRewards(GameResourceTransaction[] transactions)
        {
            Dictionary<GameResourceConfig, int> dictionary = new Dictionary<GameResourceConfig, int>();
            foreach (GameResourceTransaction transaction in transactions)
            {
                if (dictionary.ContainsKey(transaction.resource))
                {
                    dictionary[transaction.resource] += transaction.Value;
                }
                else
                {
                    dictionary[transaction.resource] = transaction.Value;
                }
            }

            List<GameResourceTransaction> statistics = new List<GameResourceTransaction>();
            foreach (var dict in dictionary)
            {
                statistics.Add(new GameResourceTransaction(dict.Key, dict.Value));
            }

            return statistics.ToArray();
        }

        #endregion
    }
}
