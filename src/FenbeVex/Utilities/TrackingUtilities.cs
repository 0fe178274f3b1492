/*
 * Turns game actions such as quests, episodes, purchases, appointments, levels and social actions
 * into analytics events with fixed category and action strings. Nearly every call goes to one
 * general provider. Only Transaction also feeds the second provider, which is a Kochava provider
 * after Init with non-null ids. The constructor installs dummy providers so that calls made before
 * Init still have a target; Init then replaces both of them. Story quest names travel as a
 * StoryQuest custom dimension, and spent currency is logged under "Purchases" as a positive value.
 */
using System.Collections.Generic;
using UnityEngine;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;

namespace FenbeVex.Utilities
{
	public class TrackingUtilities : Injectable, IUtility, ITrackingUtilities
	{
		[Inject]
		private ILogger logger;

		ITrackingProvider provider;
		ITrackingProvider kochovaProvider;

		public TrackingUtilities():base()
		{
			// Inject is not called on these dummies, unlike the ones Init builds; they only give
			// early calls a non-null provider.
			provider = new DummyAnalyticsTrackingProvider();
			provider.Init(null, true);

			kochovaProvider = new DummyAnalyticsTrackingProvider();
			kochovaProvider.Init(null, false);
		}

		public void Init() 
		{
			// Both ids passed here are non-null, so the else branch below runs, building the
			// Google Analytics and Kochava providers with logEnabled false.
			Init("YOUR_KOCHAVA_APP_GUID", "YOUR_GOOGLE_ANALYTICS_TRACKING_ID");
		}

		void Init(string kochavaGUID, string googleAppGUID, bool logEnabled = false) 
		{
			// Dummies are built only when both ids are null. If just one id is null, the real
			// providers are still built and that provider gets the null id.
			if(kochavaGUID == null && googleAppGUID == null) 
			{
				provider = new DummyAnalyticsTrackingProvider();
				provider.Inject();
				provider.Init(null, true);
				
				kochovaProvider = new DummyAnalyticsTrackingProvider();
				kochovaProvider.Inject();
				kochovaProvider.Init(null, false);
			}
			else 
			{
				provider = new GoogleAnalyticsTrackingProvider();
				// Inject runs before Init on each new provider, so its injected members are
				// already set when Init runs. The Kochava provider always gets logging off.
				provider.Inject();
				provider.Init(googleAppGUID, logEnabled);
				
				kochovaProvider = new KochavaAnalyticsTrackingProvider();
				kochovaProvider.Inject();
				kochovaProvider.Init(kochavaGUID, false);
			}
		}

		public void StartSession()
		{
			provider.StartSession();
		}
		
		public void StopSession()
		{
			if(provider != null) 
				provider.StopSession();
		}

		public void QuestAccept(string questId, string storyQuest, bool isTappable)
		{
			string action = isTappable ? "Accepted Tappable" : "Accepted";
			provider.LogEvent("Quests",
				action,
				questId.ToString(),
				customDimension: new CustomDimension(CustomDimensions.StoryQuest, storyQuest));
		}

		public void QuestEventStarted(string questId, string storyQuest)
		{
			provider.LogEvent("Quests",
				"Quest Event Started",
				questId,
				customDimension: new CustomDimension(CustomDimensions.StoryQuest, storyQuest));
		}

		public void QuestEventFinished(string questId, string storyQuest)
		{
			provider.LogEvent("Quests",
				"Quest Event Finished",
				questId,
				customDimension: new CustomDimension(CustomDimensions.StoryQuest, storyQuest));
		}

		public void QuestReAccept(string questId, string storyQuest, bool isTappable)
		{
			string action = isTappable ? "Re-Accepted Tappable" : "Accepted";
			provider.LogEvent("Quests",
				action,
				questId,
				customDimension: new CustomDimension(CustomDimensions.StoryQuest, storyQuest));
		}
			
		public void QuestCollect(string questId, string storyQuest, bool success, int collectedHearts, bool isTappable)
		{
			// A tappable quest is always logged as "Completed Successful Tappable", whatever
			// success says. collectedHearts becomes the event value.
			string action;
			if(isTappable)
				action = "Completed Successful Tappable";
			else
				action = success ? "Completed Successful" : "Completed Failed";

			provider.LogEvent("Quests",
				action,
				questId,
				value: collectedHearts,
				customDimension: new CustomDimension(CustomDimensions.StoryQuest, storyQuest));
		}

		public void QuestReset(string questId, string storyQuest, int collectedHearts = 0)
		{
			string action = "Reset Quest Event";
			string label = questId;
			provider.LogEvent("Quests", action, label, collectedHearts, false, new CustomDimension(CustomDimensions.StoryQuest, storyQuest));
		}

		public void QuestSkipQuestTimer(string questId, string storyQuest)
		{
			string action = "Skip Quest Timer";
			string label = questId;
			// Unlike QuestReset, this call passes forceLog as true; what that changes is up to the
			// provider.
			provider.LogEvent("Quests", action, label, 0, true, new CustomDimension(CustomDimensions.StoryQuest, storyQuest));
		}

		public void QuestEnd(string questId, string storyQuest, int collectedHearts = 0)
		{
			string action = "End Quest Event";
			string label = questId;
			provider.LogEvent("Quests", 
				action,
				label,
				collectedHearts,
				customDimension: new CustomDimension(CustomDimensions.StoryQuest, storyQuest));
		}

		public void CoopQuestCollect(string questID, int friendAmount)
		{
			string action = "Coop Quest Collected";
			string label = questID;
			provider.LogEvent("Quests", action, label, friendAmount);
		}

		public void EpisodeStart(int episodeId)
		{
			provider.LogEvent("Episodes / Seasons", "Episode Start", episodeId.ToString());
		}

		public void SeasonStart(int seasonId)
		{
			provider.LogEvent("Episodes / Seasons", "Season Start", seasonId.ToString());
		}

		public void TappableObjectCompleted(string label, string storyQuest)
		{
			provider.LogEvent("Tappables", "Completed", label, customDimension: new CustomDimension(CustomDimensions.StoryQuest, storyQuest));
		}

		public void Transaction(string transactionId, string sku, double price, long quantity, string name, string currency)
		{
			// The price is appended to the item name using the current culture, so "Gems" at 4.99
			// becomes "Gems 4.99".
			name += " " + price;
			string category = "Consumeable";
			string affiliation = "Purchase";

			// Tax and shipping are sent as zero. The general provider gets both the transaction
			// and a forced item record, while the Kochava-side provider gets only the item.
			provider.LogTransaction(transactionId, affiliation, price, 0.0d, 0.0d, currency);
			provider.LogItem(transactionId, name, sku, category, price, quantity, currency, true);

			kochovaProvider.LogItem(transactionId, name, sku, category, price, quantity, currency);
		}

		public void TransactionFailed(string name, string msg)
		{
			provider.LogEvent("Transactions", "Failed", name + " " + msg, forceLog : true);
		}

		public void TrackStartup(string label)
		{
			provider.LogEvent("Generic", "Startup", label);
		}

		public void TrackChangePlayerName()
		{
			provider.LogEvent("Generic", "Change Player Name", null);
		}

		public void TrackICloudInfo(string label)
		{
			provider.LogEvent("Generic", "ICloud Info Popup", label);
		}

		public void Install()
		{
			// The install date is sent as an eight-digit year-month-day dimension taken from
			// UnbiasedTime.UtcNow.
			var customDim = new CustomDimension(CustomDimensions.InstalledDate,
				string.Empty + UnbiasedTime.UtcNow.ToString("yyyyMMdd"));
			provider.LogEvent("Generic", "Install", customDimension: customDim);
		}

		public void TrackPurchase(string action, string itemname, IList<GameResource> gameResources)
		{
			// Each resource is tracked separately; the GameResourceTransaction overloads use
			// minValue as the amount.
			foreach(var resix in gameResources)
				TrackPurchase(action, itemname, resix.resource, resix.amount);
		}

		public void TrackPurchase(string action, string itemname, IList<GameResourceTransaction> gameResources)
		{
			foreach(var resix in gameResources)
				TrackPurchase(action, itemname, resix.resource, resix.minValue);
		}

		public void TrackPurchase(string action, string itemname, GameResourceTransaction res)
		{
			TrackPurchase(action, itemname, res.resource, res.minValue);
		}

		public void TrackPurchase(string action, string itemname, GameResourceConfig res, int amount)
		{
			// Only ids 2 and 3 are tracked, and non-negative amounts return early, so only
			// spending is logged. Id 2 adds " [SC]" and id 3 adds " [HC]"; action "Buy" with id 3
			// and amount -50 is logged as "Buy [HC]" with value 50.
			if(res.id == 2 || res.id == 3)
			{
				if (amount >= 0)
					return;

				action += res.id != 2 ? " [HC]" : " [SC]";

				TrackPurchases(action, itemname, amount);
				return;
			}
			// Any other resource with a negative amount is reported as an error through the
			// injected logger instead of being tracked.
			if(amount >= 0)
				return;
			
			logger.LogError(GetType().Name,
				$"tracking for given currency {action} not yet implemented. {action}, {itemname}, {res.name}, {amount}");
		}

		private void TrackPurchases(string action, string label, int price)
		{
			// Abs turns a spend amount positive, so both -50 and 50 are logged as 50. forceLog is
			// always true here.
			provider.LogEvent("Purchases", action, label, System.Math.Abs(price), true);
		}

		public void TrackGrindQuestReshufflePurchase(int price) 
		{
			TrackPurchases("Quest reshuffle", string.Empty, price);
		}

		public void TrackConversationDetailed(string dialogName)
		{
			provider.LogEvent("Quests Details", "Conversations", dialogName);
		}

		public void TrackTaskPinsDetailed(string text)
		{
			provider.LogEvent("Quests Details", "Task Pins", text);
		}

		public void TrackDoorsAndMapDetailed(string text)
		{
			provider.LogEvent("Quests Details", "Doors and Map", text);
		}

		public void StartAppointment(string name)
		{
			provider.LogEvent("Romantic Appointments", "Start Appointment", name);
		}

		public void CollectAppointment(string name)
		{
			provider.LogEvent("Romantic Appointments", "Collect Appointment", name);
		}

		public void SpeedupAppointment(string name, int price)
		{
			// The price is logged as given, without the Abs used in TrackPurchases.
			provider.LogEvent("Romantic Appointments", "Speedup Appointment [HC]", name, price, true);
		}

		public void UnlockAppointmentSlot(int slotId, int price)
		{
			provider.LogEvent("Romantic Appointments", "Unlock Slot [HC]", $"Slot {slotId}", price, true);
		}

		public void CustomEvent(string category, string action, string label = null, int value = 0)
		{
			provider.LogEvent(category, action, label, value);
		}

		public void TrackLoadingTiming(System.TimeSpan time, string name, string label)
		{
			var model = new CustomDimension(CustomDimensions.Device, SystemInfo.deviceModel);
			// TotalMilliseconds is truncated by the cast, so 1.5 seconds becomes 1500. The device
			// model goes along as a dimension.
			provider.LogTiming("Loading", (long) time.TotalMilliseconds, name, label, model);
		}

		public void Levelup(int level)
		{
			// The level appears three times: in the label (level 7 gives "level_max_7"), as the
			// event value and as a Level dimension.
			provider.LogEvent("Levels", "Max", "level_max_" + level, level, customDimension:new CustomDimension(CustomDimensions.Level, string.Empty + level));
		}

		public void Initial(int level, int episode)
		{
			var dimensions = new []
			{
				new CustomDimension(CustomDimensions.Level, level.ToString()),
				new CustomDimension(CustomDimensions.Device, SystemInfo.deviceModel),
				new CustomDimension(CustomDimensions.Episode, episode.ToString()),
				new CustomDimension(CustomDimensions.OS, SystemInfo.operatingSystem)
			};
			// The array fills the params parameter, so all four dimensions go out in one event.
			provider.LogEvent("Levels", "Initial", "level_initial_" + level, level, customDimension: dimensions);
		}

		public void RelationshipLevelup(string character, int level)
		{
			provider.LogEvent("Relationship", "Level Up", character, level);
		}

		public void FacebookConnect(bool isLogin)
		{
			var action = "Facebook";
			var label = isLogin ? "Login" : "Logout";
			provider.LogEvent("Social", action, label);
		}

		public void InviteSent()
		{
			provider.LogEvent("Social", "Invites", "Sent");
		}

		public void GiftSent()
		{
			provider.LogEvent("Social", "Gift", "Sent");
		}

		public void RewardClaimed(string messageType, string rewards)
		{
			var action = "Messages";
			// The label joins the message type and the rewards text, so "Daily" with "5 coins"
			// gives "Daily Collected: 5 coins".
			var label = messageType + " Collected: " + rewards;
			provider.LogEvent("Social", action, label);
		}

		public void MessageCollected(string messageType)
		{
			var action = "Message Collected";
			var label = messageType;
			provider.LogEvent("Social", action, label);
		}
	}
}
