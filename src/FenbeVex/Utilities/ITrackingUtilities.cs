/*
 * Game-level analytics facade, with one method per tracked game action, such as quests, episodes,
 * purchases, appointments, level-ups and social actions. Its methods take domain values like quest
 * ids, prices and resource lists. ITrackingProvider, by contrast, takes raw category, action and
 * label strings.
 */
using System;
using System.Collections.Generic;

using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.UserResourceEngine;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;

using Enums = FenbeVex.Enums;

namespace FenbeVex.Utilities
{
    public interface ITrackingUtilities
    {
        #region Base
        void Init();
        void StartSession();
        void StopSession();

        void QuestAccept(string questId, string storyQuest, bool isTappable);
        void QuestEventStarted(string questId, string storyQuest);
        void QuestEventFinished(string questId, string storyQuest);
        void QuestReAccept(string questId, string storyQuest, bool isTappable);
        void QuestCollect(string questId, string storyQuest, bool success, int collectedHearts, bool isTappable);
        /// <summary>
        /// collectedHearts defaults to 0 here and in QuestEnd, while QuestCollect requires it.
        /// </summary>
        void QuestReset(string questId, string storyQuest, int collectedHearts = 0);
        void QuestSkipQuestTimer(string questId, string storyQuest);
        void QuestEnd(string questId, string storyQuest, int collectedHearts = 0);
        void CoopQuestCollect(string questID, int friendAmount);
		void EpisodeStart(int episodeId);
		void SeasonStart(int seasonId);
		void TappableObjectCompleted(string label, string storyQuest);
        /// <summary>
        /// Carries transaction id, SKU, price, quantity and currency, the same fields
        /// ITrackingProvider.LogItem takes.
        /// </summary>
        void Transaction(string transactionId, string sku, double price, long quantity, string name, string currency);
        void TransactionFailed(string name, string msg);
        void TrackStartup(string label);
        void TrackChangePlayerName();
        void TrackICloudInfo(string label);
        void Install();
        /// <summary>
        /// The four TrackPurchase overloads accept the bought resources as a GameResource list, a
        /// GameResourceTransaction list, a single transaction, or a config with an amount.
        /// </summary>
        void TrackPurchase(string action, string itemname, IList<GameResource> gameResources);
        void TrackPurchase(string action, string itemname, IList<GameResourceTransaction> gameResources);
        void TrackPurchase(string action, string itemname, GameResourceTransaction res);
        void TrackPurchase(string action, string itemname, GameResourceConfig res, int amount);
        void TrackGrindQuestReshufflePurchase(int price);
        void TrackConversationDetailed(string dialogName);
        void TrackTaskPinsDetailed(string text);
        void TrackDoorsAndMapDetailed(string text);
        void StartAppointment(string name);
        void CollectAppointment(string name);
        void SpeedupAppointment(string name, int price);
        void UnlockAppointmentSlot(int slotId, int price);
        /// <summary>
        /// label defaults to null and value to 0, as in LogEvent, but value here is an int where
        /// LogEvent takes a long.
        /// </summary>
        void CustomEvent(string category, string action, string label = null, int value = 0);
        /// <summary>
        /// Takes a TimeSpan, whereas ITrackingProvider.LogTiming takes milliseconds as a long.
        /// </summary>
        void TrackLoadingTiming(TimeSpan time, string name, string label);
        void Levelup(int level);
        void Initial(int level, int episode);
        void RelationshipLevelup(string character, int level);
        void FacebookConnect(bool isLogin);
        void InviteSent();
        void GiftSent();
        void RewardClaimed(string messageType, string rewards);
        void MessageCollected(string messageType);
        #endregion

    }
}
