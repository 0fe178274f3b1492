/*
 * Holds the player's romance state (per-character relationship data, tutorial progress, cooldown
 * and leaderboard counters) and answers game-rule questions about it from configs loaded in Init.
 * Per-character lookups go through GetCharacterData and GetMilestonesConfig, and most milestone,
 * trait, mood and button checks build on those two. Actions such as calling, breaking up, errands
 * and date start or end do not change state here; they only raise events for listeners. Init must
 * run after injection and before any method that reads Config, the date configs or the location
 * map. Clone copies the saved state into a fresh model.
 */
using Assets.FenbeVex.Game.NavigationSystem;
using Hollywood.Views.RomanceViews;
using FenbeVex.Configs;
using FenbeVex.Core.Patterns.Clone;
using FenbeVex.DialogEngine.Scripts;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.ResourcesEngine;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.Utilities;

namespace FenbeVex.RomanceSystem
{
    /// <summary>
    /// Saved with Newtonsoft.Json: private fields opt in through JsonProperty, and the loaded
    /// configs and derived views are marked JsonIgnore so only player progress is written.
    /// </summary>
    public class RomanceModel : ICloneable<RomanceModel>, Injectable, IModel, IRomanceModel
    {
        /// <summary>
        /// Raised by DateEnded through the Dispatch extension; the model itself never raises it as
        /// a side effect of a state change.
        /// </summary>
        public event Action<CharacterConfig> OnDateEnded;
        public event Action<CharacterConfig> OnDateStarted;
        public event Action<int, int, int, int> OnDateProgress; // points, delta, finishedPins, neededPins
        /// <summary>
        /// Carries (characterId, traitId); raised on every AddTraitPoints call, even when the trait
        /// is already at its cap.
        /// </summary>
        public event Action<string, string> OnTraitProgress;
        /// <summary>
        /// Carries (characterId, traitId); raised only on the call that brings the trait exactly to
        /// Config.maxTraitPoints, and always before OnTraitProgress for that call.
        /// </summary>
        public event Action<string, string> OnTraitRevealed;
        public event Action<string> OnCallCharacter;
        public event Action<string> OnBreakupWithCharacter;
        public event Action<string> OnBreakupWithCharacterDone;
        public event Action<string> OnErrandButtonClicked;
        /// <summary>
        /// The view is passed through untouched so the listener knows which character panel asked
        /// for the revive.
        /// </summary>
        public event Action<string, IRomanceCharacterView> OnReviveButtonClicked;
        public event Action<string> OnStartErrand;
        public event Action OnStateChanged;
        public event Action OnDateTriggered;

        /// <summary>
        /// Used only by Init to load every config asset, so injection has to happen before Init
        /// runs.
        /// </summary>
        [Inject]
        private IResourceManager resManager;
        [Inject]
        private Utilities.ITimeProvider timeProvider;
        /// <summary>
        /// Replaced by the assets Init loads; until then it is an empty list.
        /// </summary>
        private IList<Conversation> conversations = new List<Conversation>();
        /// <summary>
        /// Keyed by RomanceDateConfig.id; if two loaded configs share an id, the one loaded later
        /// wins.
        /// </summary>
        private Dictionary<string, RomanceDateConfig> dateConfigs = new Dictionary<string, RomanceDateConfig>();
        /// <summary>
        /// Stays null until Init builds it from Config.romanceLocations, so GetCharactersAtLocation
        /// needs Init to have run first.
        /// </summary>
        private Dictionary<string, CharacterConfig[]> locationToCharacters;

        /// <summary>
        /// Saved through this private field; the public RomanceCharacters wrapper is JsonIgnore so
        /// the data is not written twice.
        /// </summary>
        [JsonProperty]
        private Dictionary<string, RomanceCharacterData> romanceCharacters = new Dictionary<string, RomanceCharacterData>();

        /// <summary>
        /// Saved through this private field; TutorialModel exposes the same object, and Init
        /// attaches its config after loading.
        /// </summary>
        [JsonProperty]
        private RomanceTutorialModel tutorialModel = new RomanceTutorialModel();

        [JsonIgnore]
        public RomanceConfig Config { get; set; }

        /// <summary>
        /// Rebuilt on each read by walking every character, so callers that read it more than once
        /// pay for the walk each time.
        /// </summary>
        [JsonIgnore]
        public IList<string> DatabaleCharacters { get { return GetDatabaleCharacters(); } }

        /// <summary>
        /// True once the tutorial is done or any character has moved past None and Meet, the only
        /// states GetDatabaleCharacters leaves out.
        /// </summary>
        [JsonIgnore]
        public bool ShowRomanceMenuByDefault { get { return TutorialModel.isComplete || DatabaleCharacters.Count > 0; } }

        /// <summary>
        /// Write-only from outside; read by GetLeaderboardTierConfig.
        /// </summary>
        [JsonIgnore]
        public RomanceLeaderboardLocalUsersConfig LeaderboardLocalUsersConfig { private get; set; }

        [JsonIgnore]
        public RomanceTutorialModel TutorialModel
        {
            get
            {
                return tutorialModel;
            }
        }

        // cooldown timers
        public int CallTimestamp { get; set; }
        /// <summary>
        /// These public properties carry no attribute, so Newtonsoft's default rules save them with
        /// the model.
        /// </summary>
        public int CooldownTimestamp { get; set; }
        public int PartnerAtHomeCooldownTimestamp { get; set; }

        // temptation
        public int TemptationPoints { get; set; }

        // leaderboard
        public int LeaderboardRank { get; set; }
        public int LeaderboardPoints { get; set; }
        public int LeaderboardPenaltyTimestamp { get; set; }
        public RomanceLeaderboardTier LeaderboardTier { get; set; }
        public int StartDateLeaderboardRank { get; set; }
        public int TemptationPauseTimestamp { get; set; }
        public string TemptationCharacterId { get; set; }

        // romancePip
        public bool IsRomancePipEnabled { get; set; }

        //alert reminder
        public int RelationshipTabReminderCounter { get; set; }
        public int LeaderboardTabReminderCounter { get; set; }

        /// <summary>
        /// Created in the constructor and replaced with a deep copy by Clone.
        /// </summary>
        public RomancePinTrackingData TrackingData { get; set; }

        /// <summary>
        /// Not saved; its errand configs are loaded by Init.
        /// </summary>
        [JsonIgnore]
        public RomanceErrandModel ErrandModel { get; set; }

        [JsonIgnore]
        public Dictionary<string, RomanceDateConfig> DateConfigs { get { return dateConfigs; } set { dateConfigs = value; } }

        [JsonIgnore]
        public Dictionary<string, RomanceCharacterData> RomanceCharacters { get { return romanceCharacters; } set { romanceCharacters = value; } }

        [JsonIgnore]
        public IList<Conversation> Conversations { get { return conversations; } }

        [JsonIgnore]
        public bool IsTemptationActive
        {
            get
            {
                foreach (RomanceCharacterData data in RomanceCharacters.Values)
                {
                    if (data.milestoneLevel > Config.temptationMilestone)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Starts at one slot for a new player; AddPurchasedRelationshipSlot raises it by one each
        /// time, and Clone carries the value over.
        /// </summary>
        [JsonProperty]
        private int PurchasedReleationshipSlots = 1;

        /// <summary>
        /// Creates non-null tracking and errand models so property access works before Init or
        /// deserialization fill them.
        /// </summary>
        public RomanceModel()
        {
            TrackingData = new RomancePinTrackingData();
            ErrandModel = new RomanceErrandModel();
        }

        /// <summary>
        /// Only one date may run at a time, so a date in progress with any character disables every
        /// call button. The characterId must have data in RomanceCharacters, because the result of
        /// the lookup is read without a null check.
        /// </summary>
        public bool GetIsRomanceCallButtonEnabled(string characterId)
        {
            // there is another date in progress
            if (IsThereAnActiveDate)
            {
                return false;
            }

            // The character must already be known here; GetCharacterData returns null for an
            // unknown id.
            RomanceCharacterData data = GetCharacterData(characterId);

            // breaked up
            if (data.milestoneState == RomanceMilestoneState.Breakup)
            {
                return false;
            }

            // Calling is allowed only while the character is waiting for a date (TriggerDate) or
            // is Angry.
            return data.dateState == RomanceDateState.TriggerDate || data.dateState == RomanceDateState.Angry;
        }

        /// <summary>
        /// Like the call button, but the tutorial must also be complete, and Angry does not
        /// qualify: only TriggerDate enables the breakup button.
        /// </summary>
        public bool GetIsBreakupButtonEnabled(string characterId)
        {
            // there is another date in progress 
            // or tuotorial is not complete yet
            if (IsThereAnActiveDate || !TutorialModel.isComplete)
            {
                return false;
            }

            RomanceCharacterData data = GetCharacterData(characterId);

            // breaked up
            if (data.milestoneState == RomanceMilestoneState.Breakup)
            {
                return false;
            }

            return data.dateState == RomanceDateState.TriggerDate;
        }

        [JsonIgnore]
        public bool IsThereAnActiveDate
        {
            get
            {
                foreach (RomanceCharacterData data in RomanceCharacters.Values)
                {
                    if (HasActiveDateWith(data))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Treats every state from PreDate through EndDate, plus NoShow, as a date that is still
        /// running; TriggerDate, Angry and the others do not count.
        /// </summary>
        public bool HasActiveDateWith(RomanceCharacterData characterData)
        {
            return characterData.dateState == RomanceDateState.PreDate ||
                   characterData.dateState == RomanceDateState.StartDate ||
                   characterData.dateState == RomanceDateState.Date ||
                   characterData.dateState == RomanceDateState.EndDate ||
                   characterData.dateState == RomanceDateState.NoShow;
        }

        /// <summary>
        /// The order matters: Config must load before the location map is built from
        /// Config.romanceLocations, and the tutorial config is attached to the saved tutorial
        /// model, not to a new one.
        /// </summary>
        public void Init()
        {
            Config = resManager.LoadAsset<RomanceConfig>("Data/RomanceConfigs/RomanceConfig");
            conversations = resManager.LoadAll<Conversation>("Data/RomanceConfigs/RomanceConversations", false);
            // load date configs
            RomanceDateConfig[] configs = resManager.LoadAll<RomanceDateConfig>("Data/RomanceConfigs/Dates", false);
            foreach (RomanceDateConfig dateConfig in configs)
            {
                dateConfigs[dateConfig.id] = dateConfig;
            }
            LeaderboardLocalUsersConfig = resManager.Load<RomanceLeaderboardLocalUsersConfig>("Data/RomanceConfigs/RomanceLeaderboardLocalUsersConfig");
            tutorialModel.Config = resManager.Load<RomanceTutorialConfig>("Data/RomanceConfigs/Tutorial/RomanceTutorialConfig");

            // Each location id maps to its characters array as stored in Config; if a location id
            // appears twice, the later entry wins.
            locationToCharacters = new Dictionary<string, CharacterConfig[]>();
            foreach (var location in Config.romanceLocations)
            {
                locationToCharacters[location.location.id] = location.characters;
            }
            // errands
            {
                // Errand configs go straight into ErrandModel.Init and are not kept on this model.
                RomanceErrandConfig[] configs1 = resManager.LoadAll<RomanceErrandConfig>("Data/RomanceConfigs/Errands", false);
                ErrandModel.Init(configs1);
            }
        }

        public RomanceLeaderboardTierConfig GetLeaderboardTierConfig(RomanceLeaderboardTier tier)
        {
            // Returns the first tier entry whose tier matches, as found by the Find call; the
            // result is not checked here.
            RomanceLeaderboardTierConfig config = LeaderboardLocalUsersConfig.tiers.Find(x => x.tier == tier);
            return config;
        }

        /// <summary>
        /// Returns null for a null id or for an id Init never loaded, so callers can test for null
        /// instead of catching a lookup exception.
        /// </summary>
        public RomanceDateConfig GetDateConfig(string id)
        {
            if (id != null && dateConfigs.ContainsKey(id))
            {
                return dateConfigs[id];
            }
            return null;
        }

        /// <summary>
        /// For an unknown location id, TryGetValue leaves characters null, so the method returns
        /// null rather than an empty list.
        /// </summary>
        public IList<CharacterConfig> GetCharactersAtLocation(string locationId)
        {
            CharacterConfig[] characters;
            locationToCharacters.TryGetValue(locationId, out characters);
            return characters;
        }

        public RomanceCharacterData GetCharacterData(string characterId)
        {
            RomanceCharacterData data;
            if (romanceCharacters.TryGetValue(characterId, out data))
            {
                return data;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Levels inside the config array map directly to that entry. Any higher level falls back
        /// to the entry after the Married milestone. Example: with 10 entries and Married at index
        /// 7, level 12 returns entry 8. If no entry is Married, GetMilestioneLevel gives 0 and
        /// entry 1 is returned.
        /// </summary>
        public RomanceCharacterMilestoneConfig GetMilestoneConfig(string characterId, int level)
        {
            RomanceCharacterMilestonesConfig milestonesConfig = GetMilestonesConfig(characterId);
            if (level < milestonesConfig.characterMilestonesConfig.Length)
            {
                return milestonesConfig.characterMilestonesConfig[level];
            }
            int marriedLevelMilestoneLevel = GetMilestioneLevel(RomanceMajorMilestone.Married, milestonesConfig);
            // take next milestone
            int milestone = marriedLevelMilestoneLevel + 1;
            return milestonesConfig.characterMilestonesConfig[milestone];
        }

        /// <summary>
        /// Compares entries by reference. A config that is not found gives 0, the same as a match
        /// on the first entry.
        /// </summary>
        public int GetMilestoneLevel(string characterId, RomanceCharacterMilestoneConfig milestoneConfig)
        {
            RomanceCharacterMilestonesConfig milestonesConfig = GetMilestonesConfig(characterId);
            for (int i = 0; i < milestonesConfig.characterMilestonesConfig.Length; i++)
            {
                if (milestonesConfig.characterMilestonesConfig[i] == milestoneConfig)
                {
                    return i;
                }
            }
            return 0;
        }

        /// <summary>
        /// Walks down from level to index 1, returning the nearest entry whose majorMilestone is
        /// set; index 0 is never checked. If none is found, or level is outside the array, it
        /// returns the Married entry. Example: major milestones at indexes 2 and 5 with level 4
        /// return entry 2.
        /// </summary>
        public RomanceCharacterMilestoneConfig GetMajorMilestone(string characterId, int level)
        {
            RomanceCharacterMilestonesConfig milestonesConfig = GetMilestonesConfig(characterId);
            if (level < milestonesConfig.characterMilestonesConfig.Length)
            {
                for (int i = level; i > 0; i--)
                {
                    RomanceCharacterMilestoneConfig milestone = milestonesConfig.characterMilestonesConfig[i];
                    if (milestone.majorMilestone != RomanceMajorMilestone.None)
                    {
                        return milestone;
                    }
                }
            }
            return milestonesConfig.characterMilestonesConfig.Find(x => x.majorMilestone == RomanceMajorMilestone.Married);
        }

        /// <summary>
        /// A single random value is drawn and shared by every candidate. Another character catches
        /// the player only if the dating character's current milestone is flagged isCheating, that
        /// candidate is in TriggerDate, and the candidate's chanceOfCatchingCheating is greater
        /// than the draw. Example: with a draw of 0.2, a candidate with chance 0.3 qualifies and
        /// one with 0.15 does not.
        /// </summary>
        public string GetCharacterIdWhoCatchesCheating(string datingCharacterId)
        {
            float random = UnityEngine.Random.value;
            List<string> characterIdsWhoWillCatch = new List<string>();
            RomanceCharacterData datingChatacterData = GetCharacterData(datingCharacterId);
            foreach (KeyValuePair<string, RomanceCharacterData> e in RomanceCharacters)
            {
                string characterId = e.Key;
                if (characterId == datingCharacterId) { continue; }
                // Depends only on the dating character, so it gives the same answer on every pass;
                // when that milestone is not cheating, no candidate is ever added.
                RomanceCharacterMilestoneConfig mileston_that_is_cheating = GetMilestoneConfig(datingCharacterId, datingChatacterData.milestoneLevel);
                if (mileston_that_is_cheating.isCheating)
                {
                    RomanceCharacterData data = e.Value;
                    RomanceCharacterMilestoneConfig milestoneConfig = GetMilestoneConfig(characterId, data.milestoneLevel);
                    float randomCheating = milestoneConfig.chanceOfCatchingCheating;
                    if (randomCheating > random && data.dateState == RomanceDateState.TriggerDate)
                    {
                        characterIdsWhoWillCatch.Add(characterId);
                    }
                }
            }
            if (characterIdsWhoWillCatch.Count > 0)
            {
                // When several characters qualify, one of them is picked through the list's Random
                // extension; with none, the method returns null.
                string selectedCharacterId = characterIdsWhoWillCatch.Random();
                return selectedCharacterId;
            }
            return null;
        }

        /// <summary>
        /// Capped at 1: with maxDatePoints of 100, 40 points gives 0.4 and 150 points gives 1.
        /// </summary>
        public float GetDateProgress(int points)
        {
            float ret = Mathf.Min(1, points / (float)Config.maxDatePoints);
            return ret;
        }

        /// <summary>
        /// Not capped, unlike date progress; with maxTraitPoints of 3, 2 points gives about 0.67.
        /// </summary>
        public float GetTraitProgress(int points)
        {
            float ret = points / (float)Config.maxTraitPoints;
            return ret;
        }

        /// <summary>
        /// Only raises the event; whoever handles OnCallCharacter does the actual work.
        /// </summary>
        public void CallCharacter(string characterId)
        {
            OnCallCharacter.Dispatch(characterId);
        }

        public void BreakupWithCharacter(string characterId)
        {
            OnBreakupWithCharacter.Dispatch(characterId);
        }

        public void ErrandCharacter(string characterId)
        {
            OnErrandButtonClicked.Dispatch(characterId);
        }

        public void ReviveCharacter(string characterId, Hollywood.Views.RomanceViews.IRomanceCharacterView view)
        {
            OnReviveButtonClicked.Dispatch(characterId, view);
        }

        public void BreakUpWithCharacterDone(string characterId)
        {
            OnBreakupWithCharacterDone.Dispatch(characterId);
        }

        /// <summary>
        /// The stored total is clamped to 0..maxDatePoints, but the event reports the delta that
        /// was asked for. Example: 95 points, delta 10, max 100 stores 100 and dispatches (100, 10,
        /// pinsFinished, NumberOfPins). The character's dateId must resolve to a loaded date
        /// config, since config is read without a null check.
        /// </summary>
        public void AddDatePoints(int delta, string characterId)
        {
            RomanceCharacterData data = GetCharacterData(characterId);
            int points = data.dateData.points + delta;
            data.dateData.points = Mathf.Clamp(points, 0, Config.maxDatePoints);
            RomanceDateConfig config = GetDateConfig(data.dateId);
            OnDateProgress.Dispatch(data.dateData.points, delta, data.dateData.pinsFinished, config.NumberOfPins);
        }

        /// <summary>
        /// A missing trait starts from 0 because TryGetValue yields the default. Points rise by one
        /// only while below the cap. Example: with a cap of 3, going from 2 to 3 raises
        /// OnTraitRevealed and then OnTraitProgress, while a trait already at 3 stays there and
        /// only raises OnTraitProgress.
        /// </summary>
        public void AddTraitPoints(string characterId, string traitId)
        {
            RomanceCharacterData data = GetCharacterData(characterId);
            int points;
            data.traits.TryGetValue(traitId, out points);
            if (points < Config.maxTraitPoints)
            {
                int newPoints = points + 1;
                data.traits[traitId] = newPoints;

                if (newPoints == Config.maxTraitPoints)
                {
                    OnTraitRevealed.Dispatch(characterId, traitId);
                }
            }
            OnTraitProgress.Dispatch(characterId, traitId);
        }

        /// <summary>
        /// Builds the list of targets the navigation system should point to. Any character still in
        /// Meet means the tutorial is running, so only the tutorial config is returned and every
        /// date is ignored.
        /// </summary>
        public IList<INavigatable> GetActiveDatesForNavigation()
        {
            IList<INavigatable> configs = new List<INavigatable>();
            foreach (RomanceCharacterData data in romanceCharacters.Values)
            {
                if (data.dateState == RomanceDateState.Meet)
                {
                    configs.Add(TutorialModel.Config);
                    return configs;
                }
            }

            // Only characters that have a dateId are considered from here on; characters with
            // other states are skipped below.
            var activeCharacters = romanceCharacters.Values.FindAll(x => x != null && dateConfigs != null && x.dateId != null );
            foreach (RomanceCharacterData data in activeCharacters)
            {
                // date is started
                if (data.dateState == RomanceDateState.Date || data.dateState == RomanceDateState.StartDate || data.dateState == RomanceDateState.EndDate)
                {
                    RomanceDateConfig dateConfig;
                    if (dateConfigs.TryGetValue(data.dateId, out dateConfig))
                    {
                        configs.Add(dateConfig);
                    }
                }
                else if (data.dateState == RomanceDateState.PreDate)
                {
                    RomanceDateConfig dateConfig;
                    if (dateConfigs.TryGetValue(data.dateId, out dateConfig))
                    {
                        PredateData predateData = data.predateData;
                        IList<RomanceTaskConfig> tasks = dateConfig.Tasks;
                        foreach (RomanceTaskConfig inProgressTask in tasks)
                        {
                            RomanceTaskData taskData;
                            if (predateData.Tasks.TryGetValue(inProgressTask.id, out taskData))
                            {
                                if (!taskData.finished && inProgressTask.location != null)
                                {
                                    configs.Add(inProgressTask);
                                }
                            }
                            else if (inProgressTask.location != null)
                            {
                                configs.Add(inProgressTask);
                            }
                        }
                    }
                }
            }
            return configs;
        }

        /// <summary>
        /// Returns true as soon as one character is in the given state.
        /// </summary>
        public bool GetIsAnyDateAtState(RomanceDateState state)
        {
            foreach (RomanceCharacterData data in RomanceCharacters.Values)
            {
                if (data.dateState == state)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the key of the first character found in the given state, as located by the Find
        /// extension on the key collection.
        /// </summary>
        public string GetCharacterIdInState(RomanceDateState state)
        {
            return RomanceCharacters.Keys.Find(x => RomanceCharacters[x].dateState == state);
        }

        /// <summary>
        /// A character in the given state must exist and its dateId must be set, since data.dateId
        /// is read directly. An unknown date config gives string.Empty, not null.
        /// </summary>
        public string GetTaskIdForActiveDate(RomanceDateState state, bool mandatory)
        {
            RomanceCharacterData data = RomanceCharacters.Values.Find(x => x.dateState == state);
            RomanceDateConfig config;
            if (dateConfigs.TryGetValue(data.dateId, out config))
            {
                if (mandatory)
                {
                    return config.mandatoryTask.id;
                }
                return config.optionalTask.id;
            }
            return string.Empty;
        }

        /// <summary>
        /// Every character past None and Meet counts, including ones in Breakup or Cheated, because
        /// only dateState is checked.
        /// </summary>
        public IList<string> GetDatabaleCharacters()
        {
            IList<string> characters = new List<string>();
            foreach (KeyValuePair<string, RomanceCharacterData> e in RomanceCharacters)
            {
                RomanceCharacterData data = e.Value;
                if (data.dateState == RomanceDateState.None || data.dateState == RomanceDateState.Meet)
                {
                    continue;
                }
                string characterId = e.Key;
                characters.Add(characterId);
            }
            return characters;
        }

        public void DateEnded(CharacterConfig character)
        {
            OnDateEnded.Dispatch(character);
        }

        public void DateTriggered()
        {
            OnDateTriggered.Dispatch();
        }

        public void DateStarted(CharacterConfig character)
        {
            OnDateStarted.Dispatch(character);
        }

        public void StateChanged()
        {
            OnStateChanged.Dispatch();
        }

        /// <summary>
        /// Hidden means below the cap; with maxTraitPoints of 3, 2 points is hidden and 3 is
        /// revealed.
        /// </summary>
        public bool IsTraitHidden(int points)
        {
            return points < Config.maxTraitPoints;
        }

        /// <summary>
        /// A trait with no stored points is treated as not revealed, so a character that has never
        /// seen the trait returns false. The character itself must exist, since data is read
        /// without a null check.
        /// </summary>
        public bool IsTraitRevealed(string traitId, string characterId)
        {
            RomanceCharacterData data = GetCharacterData(characterId);
            int points;
            if (!data.traits.TryGetValue(traitId, out points))
            {
                return false;
            }
            return !IsTraitHidden(points);
        }

        /// <summary>
        /// Checks every known character and stops at the first one whose trait is revealed.
        /// </summary>
        public bool IsTraitRevealedForAnyCharacter(string traitId)
        {
            foreach (string characterId in romanceCharacters.Keys)
            {
                if (IsTraitRevealed(traitId, characterId))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first character in the given state whose date takes place at locationId;
        /// characters with an empty dateId or an unloaded date config are skipped.
        /// </summary>
        public string GetCharacterIdInStateInLocation(RomanceDateState state, string locationId)
        {
            foreach (KeyValuePair<string, RomanceCharacterData> e in RomanceCharacters)
            {
                RomanceCharacterData data = e.Value;
                if (data.dateState == state)
                {
                    string dateId = data.dateId;
                    if (!string.IsNullOrEmpty(dateId))
                    {
                        RomanceDateConfig dateConfig = GetDateConfig(dateId);
                        if (dateConfig != null)
                        {
                            if (locationId == dateConfig.location.id)
                            {
                                return e.Key;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same answer as GetIsAnyDateAtState, found through the Find extension instead of a loop.
        /// </summary>
        public bool AnyInDateState(RomanceDateState state)
        {
            return RomanceCharacters.Values.Find(x => x.dateState == state) != null;
        }

        /// <summary>
        /// Looks the character up in Config.romanceCharacters by character id; the result is read
        /// without a null check, so the id must exist there.
        /// </summary>
        public RomanceCharacterMilestonesConfig GetMilestonesConfig(string characterId)
        {
            RomanceCharacter character = Config.romanceCharacters.Find(x => x.character.id == characterId);
            return character.milestonesConfig;
        }

        public int GetPurchasedRomanceSlots()
        {
            return PurchasedReleationshipSlots;
        }

        public void AddPurchasedRelationshipSlot()
        {
            PurchasedReleationshipSlots ++;
        }

        /// <summary>
        /// Leveling up is blocked at the end of the milestone list, and also when another character
        /// would first have to be broken up with, as GetOtherCharacterToBreakupToGetEngaged
        /// decides.
        /// </summary>
        public bool CanMilestoneLevelUp(string characterId)
        {
            if (IsMaxLevelMilestoneReached(characterId))
            {
                return false;
            }
            string otherCharacterEngaged = GetOtherCharacterToBreakupToGetEngaged(characterId);
            if (otherCharacterEngaged != null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only one character may go past the step before Engaged. If someone else is engaged and
        /// this character is one step below Engaged or higher, that other character's id is
        /// returned. Example: Engaged at index 5 gives a threshold of 4, so a character at level 4
        /// is blocked.
        /// </summary>
        public string GetOtherCharacterToBreakupToGetEngaged(string characterId)
        {
            string otherCharacterEngaged = GetOtherCharacterEngaged(characterId);
            if (otherCharacterEngaged != null)
            {
                RomanceCharacterData data = GetCharacterData(characterId);
                RomanceCharacterMilestonesConfig milestonesConfig = GetMilestonesConfig(characterId);
                int marriedMilestoneLevel = GetMilestioneLevel(RomanceMajorMilestone.Engaged, milestonesConfig) - 1;
                if (data.milestoneLevel >= marriedMilestoneLevel)
                {
                    return otherCharacterEngaged;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first engaged character that is not the one asked about, or null.
        /// </summary>
        public string GetOtherCharacterEngaged(string characterId)
        {
            IList<string> engageCharacterIds = GetBeyondMajorMilestoneCharacterIds(RomanceMajorMilestone.Engaged);
            foreach (string engagedCharacterId in engageCharacterIds)
            {
                if (engagedCharacterId != characterId)
                {
                    return engagedCharacterId;
                }
            }
            return null;
        }

        /// <summary>
        /// Uses the same numeric comparison as GetBeyondMajorMilestoneCharacterIds, so a character
        /// in Breakup is never reported as married.
        /// </summary>
        public bool IsMarriedToCharacter(string characterId)
        {
            IList<string> engageCharacterIds = GetBeyondMajorMilestoneCharacterIds(RomanceMajorMilestone.Married);
            if (engageCharacterIds.Contains(characterId))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True once the level reaches the array length. GetMilestoneConfig still returns an entry
        /// at those levels, using its fallback after Married.
        /// </summary>
        public bool IsMaxLevelMilestoneReached(string characterId)
        {
            RomanceCharacterData data = GetCharacterData(characterId);
            RomanceCharacterMilestonesConfig milestonesConfig = GetMilestonesConfig(characterId);
            if (data.milestoneLevel >= milestonesConfig.characterMilestonesConfig.Length)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Characters in Breakup are left out. The level is compared with the enum's numeric value,
        /// not with the index where that milestone sits in a character's config.
        /// </summary>
        private IList<string> GetBeyondMajorMilestoneCharacterIds(RomanceMajorMilestone majorMilestone)
        {
            IList<string> ret = new List<string>();
            foreach (KeyValuePair<string, RomanceCharacterData> e in RomanceCharacters)
            {
                RomanceCharacterData data = e.Value;
                if (data.milestoneState == RomanceMilestoneState.Breakup)
                {
                    continue;
                }
                if (e.Value.milestoneLevel >= (int)majorMilestone)
                {
                    ret.Add(e.Key);
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns the index of the first entry with that major milestone. When none is found it
        /// returns 0, the same as a match at index 0.
        /// </summary>
        public int GetMilestioneLevel(RomanceMajorMilestone majorMilestone, RomanceCharacterMilestonesConfig milestonesConfig)
        {
            for (int i = 0; i < milestonesConfig.characterMilestonesConfig.Length; i++)
            {
                if (milestonesConfig.characterMilestonesConfig[i].majorMilestone == majorMilestone)
                {
                    return i;
                }
            }
            return 0;
        }

        /// <summary>
        /// Same search by reference as GetMilestoneLevel, without the character lookup.
        /// </summary>
        private int GetMilestioneLevel(RomanceCharacterMilestoneConfig milestone, RomanceCharacterMilestonesConfig milestonesConfig)
        {
            for (int i = 0; i < milestonesConfig.characterMilestonesConfig.Length; i++)
            {
                if (milestonesConfig.characterMilestonesConfig[i] == milestone)
                {
                    return i;
                }
            }
            return 0;
        }

        /// <summary>
        /// Compares by reference with the final entry; an empty array would make that index -1.
        /// </summary>
        public bool IsLastMilestone(RomanceCharacterMilestoneConfig milestoneConfig, RomanceCharacterMilestonesConfig milestonesConfig)
        {
            return milestoneConfig == milestonesConfig.characterMilestonesConfig[milestonesConfig.characterMilestonesConfig.Length - 1];
        }

        /// <summary>
        /// The errand unlocks only after the character has passed the milestone marked
        /// unlockErrand. Example: that flag at index 3 unlocks errands from level 4. If no entry
        /// has the flag, the lookup gives index 0, so any level above 0 unlocks.
        /// </summary>
        public bool IsErrandUnlocked(string characterId)
        {
            RomanceCharacterData data = GetCharacterData(characterId);
            RomanceCharacterMilestonesConfig milestonesConfig = GetMilestonesConfig(characterId);
            RomanceCharacterMilestoneConfig errandMilestoneConfig = milestonesConfig.characterMilestonesConfig.Find(x => x.unlockErrand);
            int errandLevel = GetMilestioneLevel(errandMilestoneConfig, milestonesConfig);
            bool isUnlocked = data.milestoneLevel > errandLevel;
            return isUnlocked;
        }

        /// <summary>
        /// Only the characterId is passed to listeners.
        /// </summary>
        public void StartErrand(string characterId, string errandId)
        {
            OnStartErrand.Dispatch(characterId);
        }

        /// <summary>
        /// A Cheated character is always Furious. Otherwise breakupPoints are capped at the
        /// milestone's limit, and that cap is written back to the character data as a side effect.
        /// The first mood, in config order, whose range is at or above the progress wins. Example:
        /// 15 points with a limit of 20 gives 0.75. If no mood covers the value, null is returned.
        /// </summary>
        public RomanceCharacterMoodConfig GetCharacterMoodConfig(string characterId)
        {
            RomanceCharacterData data = GetCharacterData(characterId);
            RomanceCharacterMilestoneConfig milestoneConfig = GetMilestoneConfig(characterId, data.milestoneLevel);
            RomanceCharacter character = Config.romanceCharacters.Find(x => x.character.id == characterId);
            RomanceCharacterMoodsConfig moodsConfig = character.moodsConfig;
            if (data.dateState == RomanceDateState.Cheated)
            {
                return moodsConfig.moods.Find(x => x.mood == RomanceMood.Furious);
            }
            data.breakupPoints = Mathf.Min(data.breakupPoints, milestoneConfig.breakupPointsLimit);
            float breakupProgress = data.breakupPoints / (float)milestoneConfig.breakupPointsLimit;
            foreach (RomanceCharacterMoodConfig moodConfig in moodsConfig.moods)
            {
                if (breakupProgress <= moodConfig.range)
                {
                    return moodConfig;
                }
            }
            return null;
        }

        /// <summary>
        /// A revived character stops at the Gate state when the milestone's point requirement is
        /// already met; otherwise it returns to Normal.
        /// </summary>
        public RomanceMilestoneState GetRevivedMilestoneState(string characterId)
        {
            bool stopOnGate = IsMilestonePointsReachedToNeededPoints(characterId);
            if (stopOnGate)
            {
                return RomanceMilestoneState.Gate;
            }
            return RomanceMilestoneState.Normal;
        }

        /// <summary>
        /// Only counts once the tutorial is complete. A milestone needing 0 points is always met.
        /// </summary>
        private bool IsMilestonePointsReachedToNeededPoints(string characterId)
        {
            RomanceCharacterData data = GetCharacterData(characterId);
            RomanceCharacterMilestoneConfig milestoneConfig = GetMilestoneConfig(characterId, data.milestoneLevel);
            if (TutorialModel.isComplete && milestoneConfig != null)
            {
                if (milestoneConfig.pointsNeeded == 0 || data.milestonePoints >= milestoneConfig.pointsNeeded)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The cost is always made negative whatever sign the config stores, so both 50 and -50
        /// become -50. The flag picks the cheaper revive to a lower milestone.
        /// </summary>
        public GameResourceTransaction GetReviveTransaction(bool isEnagled)
        {
            GameResourceTransaction ret = new GameResourceTransaction();
            if (isEnagled)
            {
                ret.minValue = -Mathf.Abs(Config.reviveToLowerMilestoneTransaction.minValue);
                ret.resource = Config.reviveToLowerMilestoneTransaction.resource;
                return ret;
            }
            ret.minValue = -Mathf.Abs(Config.reviveTransaction.minValue);
            ret.resource = Config.reviveTransaction.resource;
            return ret;
        }

        /// <summary>
        /// The copy holds only saved state. Config, date configs, conversations, the location map
        /// and errand configs are not carried over and stay at their constructor defaults. The
        /// tutorial model, tracking data and every character's data are cloned rather than shared.
        /// </summary>
        public RomanceModel Clone()
        {
            RomanceModel ret;
            {
                RomanceModel model = new RomanceModel();
                model.romanceCharacters = new Dictionary<string, RomanceCharacterData>();
                model.CallTimestamp = CallTimestamp;
                model.CooldownTimestamp = CooldownTimestamp;
                model.PartnerAtHomeCooldownTimestamp = PartnerAtHomeCooldownTimestamp;
                model.TemptationPoints = TemptationPoints;
                model.LeaderboardRank = LeaderboardRank;
                model.LeaderboardTier = LeaderboardTier;
                model.StartDateLeaderboardRank = StartDateLeaderboardRank;
                model.LeaderboardPoints = LeaderboardPoints;
                model.LeaderboardPenaltyTimestamp = LeaderboardPenaltyTimestamp;
                model.TemptationPauseTimestamp = TemptationPauseTimestamp;
                model.TemptationCharacterId = TemptationCharacterId;
                model.IsRomancePipEnabled = IsRomancePipEnabled;
                model.RelationshipTabReminderCounter = RelationshipTabReminderCounter;
                model.LeaderboardTabReminderCounter = LeaderboardTabReminderCounter;
                model.tutorialModel = tutorialModel.Clone();
                model.TrackingData = TrackingData.Clone();
                model.PurchasedReleationshipSlots = PurchasedReleationshipSlots;
                ret = model;
            }

            // Each character's data is cloned, so changes to the copy do not reach this model's
            // characters.
            foreach (KeyValuePair<string, RomanceCharacterData> e in romanceCharacters)
            {
                ret.romanceCharacters.Add(e.Key, e.Value.Clone());
            }

            return ret;
        }
    }
}
