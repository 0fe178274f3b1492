/*
 * Declares the romance model: per-character romance data and date configs, date and trait
 * progress, and milestones. It also covers breakups, errands, revives, temptation and leaderboard
 * state, and many int timestamps. Several action methods share a name stem with an event, such as
 * CallCharacter and OnCallCharacter or DateEnded and OnDateEnded.
 */
using Assets.FenbeVex.Game.NavigationSystem;
using FenbeVex.Configs;
using FenbeVex.DialogEngine.Scripts;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.ResourcesEngine;
using FenbeVex.UserResourceEngine.Models;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
    public interface IRomanceModel : Injectable, IModel
    {
        event Action<CharacterConfig> OnDateEnded;
        event Action<CharacterConfig> OnDateStarted;
        event Action<int, int, int, int> OnDateProgress;
        event Action<string, string> OnTraitProgress;
        event Action<string> OnCallCharacter;
        event Action<string> OnBreakupWithCharacter;
        event Action<string> OnBreakupWithCharacterDone;
        event Action<string> OnErrandButtonClicked;
        /// <summary>
        /// Unlike the other character events, this one also passes a romance character view,
        /// matching ReviveCharacter's two arguments.
        /// </summary>
        event Action<string, Hollywood.Views.RomanceViews.IRomanceCharacterView> OnReviveButtonClicked;
        event Action<string> OnStartErrand;
        event Action OnStateChanged;
        event Action OnDateTriggered;
        /// <summary>
        /// GetCharacterIdInStateInLocation combines a date state with a location id and returns a
        /// single id string instead of a list.
        /// </summary>
        IList<CharacterConfig> GetCharactersAtLocation(string locationId);
        IList<Conversation> Conversations { get; }
        bool IsTemptationActive { get; }
        RomanceConfig Config { get; set; }
        void Init();
        Dictionary<string, RomanceCharacterData> RomanceCharacters { get; set; }
        Dictionary<string, RomanceDateConfig> DateConfigs { get; }
        RomanceDateConfig GetDateConfig(string id);
        RomanceCharacterData GetCharacterData(string characterId);
        /// <summary>
        /// LeaderboardLocalUsersConfig is write-only, while tier configs are fetched one tier at a
        /// time through GetLeaderboardTierConfig.
        /// </summary>
        RomanceLeaderboardLocalUsersConfig LeaderboardLocalUsersConfig { set; }
        RomanceLeaderboardTierConfig GetLeaderboardTierConfig(RomanceLeaderboardTier tier);
        RomanceTutorialModel TutorialModel { get; }
        /// <summary>
        /// Timestamps, points and counters are plain ints with public setters, so any caller can
        /// change them directly.
        /// </summary>
        int CallTimestamp { get; set; }
        int CooldownTimestamp { get; set; }
        int PartnerAtHomeCooldownTimestamp { get; set; }
        int TemptationPoints { get; set; }
        int LeaderboardRank { get; set; }
        int LeaderboardPoints { get; set; }
        int LeaderboardPenaltyTimestamp { get; set; }
        IList<string> DatabaleCharacters { get; }
        bool ShowRomanceMenuByDefault { get; }
        RomanceLeaderboardTier LeaderboardTier { get; set; }
        int StartDateLeaderboardRank { get; set; }
        int TemptationPauseTimestamp { get; set; }
        string TemptationCharacterId { get; set; }
        bool IsRomancePipEnabled { get; set; }
        bool IsThereAnActiveDate { get; }
        int RelationshipTabReminderCounter { get; set; }
        int LeaderboardTabReminderCounter { get; set; }
        RomancePinTrackingData TrackingData { get; set; }
        RomanceErrandModel ErrandModel { get; set; }

        IList<INavigatable> GetActiveDatesForNavigation();
        RomanceCharacterMilestonesConfig GetMilestonesConfig(string characterId);
        /// <summary>
        /// GetMilestoneLevel works from a character id and a milestone config, while
        /// GetMilestioneLevel works from a major milestone and a milestones config.
        /// </summary>
        int GetMilestoneLevel(string characterId, RomanceCharacterMilestoneConfig milestoneConfig);
        RomanceCharacterMilestoneConfig GetMilestoneConfig(string characterId, int level);
        RomanceCharacterMilestoneConfig GetMajorMilestone(string characterId, int level);
        /// <summary>
        /// Purchased slots are read as an int, and AddPurchasedRelationshipSlot takes no count
        /// argument.
        /// </summary>
        int GetPurchasedRomanceSlots();
        void AddPurchasedRelationshipSlot();
        string GetCharacterIdWhoCatchesCheating(string datingCharacterId);
        /// <summary>
        /// Both turn an int point count into a float progress value.
        /// </summary>
        float GetDateProgress(int points);
        float GetTraitProgress(int points);
        bool GetIsAnyDateAtState(RomanceDateState state);
        bool GetIsRomanceCallButtonEnabled(string characterId);
        bool GetIsBreakupButtonEnabled(string characterId);
        string GetCharacterIdInStateInLocation(RomanceDateState state, string locationId);
        /// <summary>
        /// The mandatory flag chooses which of the two task ids to return.
        /// </summary>
        string GetTaskIdForActiveDate(RomanceDateState state, bool mandatory);
        string GetCharacterIdInState(RomanceDateState state);
        RomanceMilestoneState GetRevivedMilestoneState(string characterId);
        /// <summary>
        /// These actions take only a character id, except ReviveCharacter, which adds a view, and
        /// StartErrand, which adds an errand id.
        /// </summary>
        void CallCharacter(string characterId);
        void BreakupWithCharacter(string characterId);
        void ErrandCharacter(string characterId);
        void ReviveCharacter(string characterId, Hollywood.Views.RomanceViews.IRomanceCharacterView view);
        void StartErrand(string characterId, string errandId);
        void BreakUpWithCharacterDone(string characterId);
        void AddDatePoints(int delta, string characterId);
        void AddTraitPoints(string characterId, string traitId);
        void DateEnded(CharacterConfig character);
        void DateTriggered();
        void DateStarted(CharacterConfig character);
        void StateChanged();
        int GetMilestioneLevel(RomanceMajorMilestone majorMilestone, RomanceCharacterMilestonesConfig milestonesConfig);
        bool HasActiveDateWith(RomanceCharacterData characterData);
        RomanceCharacterMoodConfig GetCharacterMoodConfig(string characterId);
        /// <summary>
        /// IsTraitHidden judges from points alone, while the revealed checks take a trait id and,
        /// for one of them, a character id.
        /// </summary>
        bool IsTraitHidden(int points);
        bool IsTraitRevealed(string traitId, string characterId);
        bool IsTraitRevealedForAnyCharacter(string traitId);
        bool IsErrandUnlocked(string characterId);
        /// <summary>
        /// Returns a resource transaction chosen by its single bool argument.
        /// </summary>
        GameResourceTransaction GetReviveTransaction(bool isEnagled);
        string GetOtherCharacterToBreakupToGetEngaged(string characterId);
        string GetOtherCharacterEngaged(string characterId);
        bool IsMarriedToCharacter(string characterId);
        bool CanMilestoneLevelUp(string characterId);
        bool IsMaxLevelMilestoneReached(string characterId);
        /// <summary>
        /// Needs both the milestone and the full milestones config to decide whether it is last.
        /// </summary>
        bool IsLastMilestone(RomanceCharacterMilestoneConfig milestoneConfig, RomanceCharacterMilestonesConfig milestonesConfig);
    }
}
