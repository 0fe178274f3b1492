/*
 * Builds a message-center entry from a batch of social messages by filling Title,
 * HighlightedStrings, FriendProfiles and Transactions. The constructor injects its dependencies
 * and then branches on the type of the first message. Each branch generates placeholder profiles
 * named "Friend_" plus an index and sets the title from them. For rewards, invites use the
 * configured invite reward, quest rewards sum the per-resource friend bonuses across every
 * referenced quest, and gifts add the gift minimum value once per message. Collecting wraps those
 * transactions in an ApplyCoopQuestRewardCommand.
 */
using System;
using System.Collections.Generic;
using Hollywood.Configs;
using FenbeVex.Core.SocialSystem;
using FenbeVex.Core.SocialSystem.Messages;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.Game.QuestSystem.Utilities;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.Localization;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.RewadsSystem;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using FenbeVex.Utilities.RandomGenerators;

namespace Hollywood.Views.SocialSystem
{
	public class FakeMessageCenterItemViewModel : MessageCenterItemViewModel, Injectable
	{
		[Inject]
		ILocalizationManager localizationManager;
		[Inject]
		Config config;
		[Inject]
		IResourceUtils resUtils;
		[Inject]
		IGameResourceCollection allGameResources;
		[Inject]
		ITrackingUtilities trackUtils;
		[Inject]
		IRandomGenerator random;
		[Inject]
		RewardsSystemUtils rewardUtils;
		[Inject]
		IGameResourceModel gameResourceModel;
		[Inject]
		ISocialSystemModel socialSystemModel;
		
		
		public FakeMessageCenterItemViewModel (IList<SocialSystemMessage> messages)
		{
			// Injection has to come first, because config and localizationManager are read by the
			// branch setup below.
			this.Inject ();
			Messages = messages.ToArray ();

			// An empty list leaves Title, HighlightedStrings, FriendProfiles and Transactions
			// unset. Otherwise only the first message's type picks the branch, so later messages
			// of another type are handled as if they had the first one's type.
			if (messages.Count > 0)
			{
				switch (messages.First ().type)
				{
					case SocialSystemMessageType.invite:
					{
						var profile = GenerateFakeInviteProfiles (messages.Count);
						SetupInviteProfileNames (profile, messages);
						Transactions = config.Game.friendInviteReward;
					}
						break;
					case SocialSystemMessageType.questReward:
					{
						var profiles = GenerateFakCoopProfiles (messages.Count);
						SetupCoopProfileNames (profiles, messages);
						var transactions = GetAllCoopTransactions (messages);
						Transactions = GetAccumulatedFriendRewards (transactions);
					}
						break;
					case SocialSystemMessageType.purchasedGift:
					{
						var profiles = GenerateFakGiftProfiles (messages.Count);
						SetupGiftProfileNames (profiles, messages);
						Transactions = GetAllGiftTransactions (messages);
					}
						break;
				}
			}
		}

		/// <summary>
		/// Makes one profile per message, named "Friend_0", "Friend_1" and so on; a count of zero
		/// gives an empty list.
		/// </summary>
		private IList<SocialSystemProfile> GenerateFakeInviteProfiles (int messagesCount)
		{
			List<SocialSystemProfile> innerProfiles = new List<SocialSystemProfile> ();

			for (int i = 0; i < messagesCount; i++)
			{
				innerProfiles.Add (new SocialSystemProfile () {Name = "Friend_" + i});
			}

			return innerProfiles;
		}

		private IList<SocialSystemProfile> GenerateFakCoopProfiles (int messagesCount)
		{
			List<SocialSystemProfile> innerProfiles = new List<SocialSystemProfile> ();

			for (int i = 0; i < messagesCount; i++)
			{
				innerProfiles.Add (new SocialSystemProfile () {Name = "Friend_" + i});
			}

			return innerProfiles;
		}

		private IList<SocialSystemProfile> GenerateFakGiftProfiles (int messagesCount)
		{
			List<SocialSystemProfile> innerProfiles = new List<SocialSystemProfile> ();

			for (int i = 0; i < messagesCount; i++)
			{
				innerProfiles.Add (new SocialSystemProfile () {Name = "Friend_" + i});
			}

			return innerProfiles;
		}

		/// <summary>
		/// Caps the highlighted names at three and picks the template by the full count. For
		/// example, 5 profiles give the "3andothers" template with the first three names and 5 - 3
		/// = 2 others. Exactly 4 profiles use the "_4" template with three names plus 1. With 3
		/// profiles there is no extra count, and 2 or 1 profiles use their own templates.
		/// </summary>
		private void SetupCoopProfileNames (IList<SocialSystemProfile> profiles, IList<SocialSystemMessage> messagesMap)
		{
			if (profiles.Count () >= 3)
			{
				var profilesToHighlight = profiles.Take (3).ToArray ();
				FriendProfiles = profilesToHighlight;
				HighlightedStrings = profilesToHighlight.Select (x => x.Name).ToArray ();
				if (profiles.Count () > 4)
				{
					Title = string.Format (localizationManager.Get ("messageCenterPopupView_coop_quest_reward_3andothers"),
						HighlightedStrings [0], HighlightedStrings [1], HighlightedStrings [2], profiles.Count () - 3);
				}
				else if (profiles.Count () == 4)
				{
					Title = string.Format (localizationManager.Get ("messageCenterPopupView_coop_quest_reward_4"), HighlightedStrings [0],
						HighlightedStrings [1], HighlightedStrings [2], profiles.Count () - 3);
				}
				else
				{
					Title = string.Format (localizationManager.Get ("messageCenterPopupView_coop_quest_reward_3"), HighlightedStrings [0],
						HighlightedStrings [1], HighlightedStrings [2]);
				}
			}
			else
			{
				FriendProfiles = profiles.ToArray ();
				HighlightedStrings = profiles.Select (x => x.Name).ToArray ();
				if (profiles.Count () == 2)
				{
					Title = string.Format (localizationManager.Get ("messageCenterPopupView_coop_quest_reward_2"), HighlightedStrings [0],
						HighlightedStrings [1]);
				}
				else if (profiles.Count () >= 1)
				{
					Title = string.Format (localizationManager.Get ("messageCenterPopupView_coop_quest_reward_1"), HighlightedStrings [0]);
				}
				else
				{
					// With no profiles HighlightedStrings is empty, so the literal "0" fills the
					// single-name template instead of a name.
					Title = string.Format (localizationManager.Get ("messageCenterPopupView_coop_quest_reward_1"), "0");
				}
			}
		}

		private void SetupGiftProfileNames (IList<SocialSystemProfile> profiles, IList<SocialSystemMessage> messagesMap)
		{
			if (profiles.Count () >= 3)
			{
				FriendProfiles = profiles.Take (3).ToArray ();
				HighlightedStrings = FriendProfiles.Select (x => x.Name).ToArray ();
			}
			else
			{
				FriendProfiles = profiles.ToArray ();
				HighlightedStrings = profiles.Select (x => x.Name).ToArray ();
			}

			// The switch uses the uncapped count, so counts above four reach the default template,
			// which shows three names plus the remainder: 6 profiles give 3 others.
			switch (profiles.Count ())
			{
				case 4:
					Title = string.Format (localizationManager.Get ("messageCenterPopupView_gift_4"), HighlightedStrings [0],
						HighlightedStrings [1], HighlightedStrings [2], profiles.Count () - 3);
					break;
				case 3:
					Title = string.Format (localizationManager.Get ("messageCenterPopupView_gift_3"), HighlightedStrings [0],
						HighlightedStrings [1], HighlightedStrings [2]);
					break;
				case 2:
					Title = string.Format (localizationManager.Get ("messageCenterPopupView_gift_2"), HighlightedStrings [0],
						HighlightedStrings [1]);
					break;
				case 1:
					Title = string.Format (localizationManager.Get ("messageCenterPopupView_gift_1"), HighlightedStrings [0]);
					break;
				default:
					Title = string.Format (localizationManager.Get ("messageCenterPopupView_gift_3andothers"), HighlightedStrings [0],
						HighlightedStrings [1], HighlightedStrings [2], profiles.Count () - 3);
					break;
			}
		}

		private void SetupInviteProfileNames (IList<SocialSystemProfile> profiles, IList<SocialSystemMessage> messagesMap)
		{
			string[] names = new string[]
			{
				"A",
				"B",
				"C",
				"D",
				"E",
				"F",
				"G",
				"H"
			};
			
			// The int overload of Random.Range excludes its upper bound, so the index is 0 to 7.
			// The title therefore shows a random entry from the table, while the highlight and
			// profile come from the first generated profile.
			var nameIndex = UnityEngine.Random.Range(0, names.Length);
			Title = string.Format(localizationManager.Get("messageCenterPopupView_friends_accepted_invitation"), names[nameIndex]);
			// First() needs at least one profile; the constructor reaches this branch only when
			// the message count is above zero.
			HighlightedStrings = new string[] {profiles.First ().Name};
			FriendProfiles = new SocialSystemProfile[] {profiles.First ()};
		}

		/// <summary>
		/// Each message key is parsed as a quest id, and int.Parse throws on a key that is not an
		/// integer. Quests whose GetRewards returns null add nothing. The rest add their friend
		/// bonus rewards to one combined array.
		/// </summary>
		private GameResourceTransaction[] GetAllCoopTransactions (IList<SocialSystemMessage> messagesMap)
		{
			var allTransactions = new GameResourceTransaction[0];

			foreach (SocialSystemMessage message in messagesMap)
			{
				QuestConfig quest = config.QuestCollection.GetQuestById (int.Parse (message.key));

				var rewards = quest.GetRewards (true, 1, config.GameResources, config.Game, resUtils,
					rewardUtils, gameResourceModel, random, quest.relationshipCharacter);

				if (rewards == null)
				{
					continue;
				}

				var bonusRewardModel = new QuestBonusRewardModel (rewards, quest, config.Game.coopQuests);

				allTransactions = allTransactions.Concat (bonusRewardModel.GetFriendBonusRewards ()).ToArray ();
			}

			return allTransactions;
		}

		/// <summary>
		/// Merges transactions that share a resource by adding their values. For example, X 10, X
		/// 15 and Y 5 become X 25 and Y 5, so each resource appears once.
		/// </summary>
		private GameResourceTransaction[] GetAccumulatedFriendRewards (GameResourceTransaction[] transactions)
		{
			Dictionary<GameResourceConfig, int> resourceTransactions = new Dictionary<GameResourceConfig, int> ();

			foreach (GameResourceTransaction transaction in transactions)
			{
				if (resourceTransactions.ContainsKey (transaction.resource))
				{
					resourceTransactions [transaction.resource] += transaction.Value;
				}
				else
				{
					resourceTransactions [transaction.resource] = transaction.Value;
				}
			}

			List<GameResourceTransaction> accFriendResources = new List<GameResourceTransaction> ();

			foreach (KeyValuePair<GameResourceConfig, int> keyValue in resourceTransactions)
			{
				accFriendResources.Add (new GameResourceTransaction (keyValue.Key, keyValue.Value));
			}

			return accFriendResources.ToArray ();
		}

		/// <summary>
		/// Does no random rolling: each message adds giftTransaction.minValue. Three messages with
		/// a minimum of 20 give a single transaction of 60 of the configured gift resource.
		/// </summary>
		private GameResourceTransaction[] GetAllGiftTransactions (IList<SocialSystemMessage> messagesMap)
		{
			int transactionValue = 0;

			foreach (SocialSystemMessage message in messagesMap)
			{
				transactionValue += config.Game.giftTransaction.minValue;
			}

			return new GameResourceTransaction[]
			{
				new GameResourceTransaction (config.Game.giftTransaction.resource, transactionValue)
			};
		}

		/// <summary>
		/// Used for all three message types; it applies the Transactions built in the constructor,
		/// which stay null if the message list was empty.
		/// </summary>
		public override Command ApplyCollectMessageCommand ()
		{
			return new ApplyCoopQuestRewardCommand (Transactions);
		}

		public override bool RewardsPanelActive => true;
		public override bool OkButtonActive => true;
	}
}
