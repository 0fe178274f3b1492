/*
 * Triggers a date with a character and settles the character's previous date phase. Execute
 * creates the character data if it is missing and sets the call and cooldown times. It then
 * branches on the current date state: EndDate and MilestoneLevelup run end-of-date steps,
 * MilestoneLevelup also advances the level, and CrisisCall starts a crisis. Relationship points
 * then feed crisis or milestone progress, breakup points are adjusted, rewards are added and the
 * date data is reset. The wedding checkpoint is set before StateChanged and DateTriggered are
 * raised.
 */
using FenbeVex.CheckpointSystem;
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.LocationSystem;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.Utilities;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
    public class RomanceTriggerDateCommand : Command
    {
        [FenbeVex.IoC.Inject]
        private IRomanceModel romanceModel;
        [FenbeVex.IoC.Inject]
        private ITimeProvider timeProvider;
        [FenbeVex.IoC.Inject]
        private IContainer contaner;
        [FenbeVex.IoC.Inject]
        private LocationModel locationModel;
        [FenbeVex.IoC.Inject]
        private LocationConfigCollection locationConfig;
        [FenbeVex.IoC.Inject]
        private ICheckpointModel checkpoints;

        private CharacterConfig character;
        private IList<GameResourceTransaction> rewards;
        private int relationshipPoints;
        /// <summary>
        /// A signed change added to the character's breakup points. The resulting total is clamped
        /// at 0.
        /// </summary>
        private int breakupPoints;

        public RomanceTriggerDateCommand(
            CharacterConfig character,
            IList<GameResourceTransaction> rewards = null,
            int relationshipPoints = 0,
            int breakupPoints = 0)
        {
            this.character = character;
            this.rewards = rewards;
            this.relationshipPoints = relationshipPoints;
            this.breakupPoints = breakupPoints;
        }

        public override CommandResult Execute()
        {
            // Adds an empty entry keyed by the config id, so a first-time character has data
            // before GetCharacterData reads it below.
            if (!romanceModel.RomanceCharacters.ContainsKey(character.id))
            {
                romanceModel.RomanceCharacters.Add(character.id, new RomanceCharacterData());
            }

            int timestamp = timeProvider.Timestamp;
            int cooldownSeconds = romanceModel.Config.dateCooldownTime;
            // From here cooldownSeconds holds an absolute time: now plus dateCooldownTime, for
            // example 1000 + 3600 = 4600. It becomes CooldownTimestamp further down.
            cooldownSeconds = cooldownSeconds + timestamp;
            RandomCallTimeAction callTimeAction = new RandomCallTimeAction();
            callTimeAction.Inject();
            int callCooldown = callTimeAction.Get();
            // The next call time is the cooldown end plus a random offset from
            // RandomCallTimeAction.Get. For example, 4600 + 120 = 4720.
            romanceModel.CallTimestamp = cooldownSeconds + callCooldown;

            var characterData = romanceModel.GetCharacterData(character.id);
            // A level of 0 is raised to 1, and breakup points are set from the level-1 milestone
            // config.
            if (characterData.milestoneLevel == 0)
            {
                characterData.milestoneLevel = 1;
                ResetBreakupPoints(character.id);
            }

            // These branches test the state left by the previous phase. The state is overwritten
            // with TriggerDate below, so this check must come first.
            if (characterData.dateState == RomanceDateState.EndDate)
            {
                RunEndDateActions();
            }
            else if (characterData.dateState == RomanceDateState.MilestoneLevelup)
            {
                RunEndDateActions();
                RunMilestoneLevelupActions(characterData);
            }
            else if (characterData.dateState == RomanceDateState.CrisisCall)
            {
                // A crisis call starts crisis progress from zero. The Crisis state set here makes
                // the next block add this date's points to crisisPoints.
                characterData.previousCrisisPoints = 0;
                characterData.crisisPoints = 0;
                characterData.milestoneState = RomanceMilestoneState.Crisis;
            }

            // Example: 8 crisis points plus 5 reach 13. Against a configured 12, that restores the
            // model's revived milestone state; a total below 12 keeps the crisis going.
            if (characterData.milestoneState == RomanceMilestoneState.Crisis)
            {
                characterData.previousCrisisPoints = characterData.crisisPoints;
                characterData.crisisPoints += relationshipPoints;
                if (characterData.crisisPoints >= romanceModel.Config.crisisPoints)
                {
                    characterData.milestoneState = romanceModel.GetRevivedMilestoneState(character.id);
                }
            }
            else
            {
                // Points stored by RomanceMilestoneLevelupCommand are added together with this
                // date's points and then cleared. For example, 10 stored plus 15 adds 25.
                characterData.previousMilestonePoints = characterData.milestonePoints;
                characterData.milestonePoints += relationshipPoints + characterData.nextLevelRelationshipPoints;
                characterData.nextLevelRelationshipPoints = 0;
                characterData.milestoneState = romanceModel.GetRevivedMilestoneState(character.id);
            }
            
            // store leaderboard rank at intro phase
            romanceModel.StartDateLeaderboardRank = romanceModel.LeaderboardRank;

            // Example: 3 existing points with a change of -5 gives -2, which is stored as 0.
            int targetBreakupPoints = characterData.breakupPoints + breakupPoints;
            characterData.breakupPoints = Mathf.Max(0, targetBreakupPoints);
            characterData.dateState = RomanceDateState.TriggerDate;
            // This is the same value that formed the base of CallTimestamp above.
            romanceModel.CooldownTimestamp = cooldownSeconds;

            var rewardHelper = new RomanceAddRewardsHelper();
            contaner.Inject(rewardHelper);
            rewardHelper.AddRewards(character, rewards, relationshipPoints);

            characterData.dateData = new RomanceDateData();
            // RomanceLeaderboardPointsCommand reads this as the latest activity time for its
            // decay.
            characterData.triggerDateTimestamp = timeProvider.Timestamp;
            characterData.dateTimeWasOver = false;
            if (!romanceModel.IsThereAnActiveDate)
            {
                romanceModel.IsRomancePipEnabled = true;
            }

            // This runs after the level changes above, so a level reached on this trigger is seen.
            SetWeddingCheckpoint(characterData);

            romanceModel.StateChanged();
            romanceModel.DateTriggered();
            return new CommandResult(true, true);
        }

        /// <summary>
        /// Sets the character's breakup points to initialBreakupPoints from the milestone config
        /// for the character's current level.
        /// </summary>
        private void ResetBreakupPoints(string characterId)
        {
            var characterData = romanceModel.GetCharacterData(characterId);
            var config = romanceModel.GetMilestoneConfig(character.id, characterData.milestoneLevel);
            characterData.breakupPoints = config.initialBreakupPoints;
        }

        /// <summary>
        /// The cheat check runs only when the tutorial was already complete before this call. The
        /// flag is set afterwards, so the first end of date never reaches SetCheatedCharacter.
        /// </summary>
        private void RunEndDateActions()
        {
            SaveLastQuestsLastScene();

            if (romanceModel.TutorialModel.isComplete)
            {
                SetCheatedCharacter();
            }

            romanceModel.TutorialModel.isComplete = true;
        }

        /// <summary>
        /// Advances one level while a next entry exists in characterMilestonesConfig. Past the last
        /// entry, the level becomes Married's level plus one and the anniversary counter grows. For
        /// example, with 5 entries, level 3 goes to 4, but level 4 goes to Married plus one.
        /// </summary>
        private void RunMilestoneLevelupActions(RomanceCharacterData characterData)
        {
            var config = romanceModel.GetMilestonesConfig(character.id);
            if (characterData.milestoneLevel + 1
                < config.characterMilestonesConfig.Length)
            {
                characterData.milestoneLevel++;
            }
            else
            {
                var wedConfig = romanceModel.GetMilestonesConfig(character.id);
                int marriedIndex = romanceModel.GetMilestioneLevel(RomanceMajorMilestone.Married, wedConfig);
                int counter = marriedIndex + 1;
                characterData.milestoneLevel = counter;
                characterData.anniversaryCouner++;
            }

            RomanceCharacterMilestoneConfig milestoneConfig = romanceModel.GetMilestoneConfig(character.id, characterData.milestoneLevel);
            // Breakup points are only ever lowered to the new level's initial value. For example,
            // 7 against an initial 4 becomes 4, while 2 stays 2.
            if (characterData.breakupPoints > milestoneConfig.initialBreakupPoints)
            {
                ResetBreakupPoints(character.id);
            }

            // Milestone progress restarts for the new level. Execute may then add this date's
            // points on top.
            characterData.milestonePoints = 0;
        }

        private void SetLeaderboardRank(RomanceCharacterData characterData)
        {
            int previousRank = romanceModel.LeaderboardRank;
            if (romanceModel.LeaderboardRank == 1 && romanceModel.LeaderboardTier == RomanceLeaderboardTier.Diamond)
            {
                return;
            }

            var tierConfig = romanceModel.GetLeaderboardTierConfig(romanceModel.LeaderboardTier);
            int usersCount = tierConfig.users.Length; 

            // check if this date can set the player to a new rank position
            if (romanceModel.LeaderboardRank < usersCount + 1)
            {
                if (romanceModel.LeaderboardRank == 0)
                {
                    romanceModel.LeaderboardRank = usersCount + 1;
                }

                float dateProgress = romanceModel.GetDateProgress(characterData.dateData.points);
                float dateProgressPoints = dateProgress * 100 + romanceModel.Config.leaderboardPointsOffset;

                romanceModel.LeaderboardPoints += (int)dateProgressPoints;
                var rankPointsHelper = new RomanceLeaderboardRankPointsHelper();
                var playerViewData = rankPointsHelper.Get(romanceModel.LeaderboardRank, romanceModel.LeaderboardPoints, tierConfig);
                romanceModel.LeaderboardRank = playerViewData.rank;
                romanceModel.LeaderboardPoints = playerViewData.points;
            }

            if (romanceModel.LeaderboardTier != RomanceLeaderboardTier.Diamond 
                && romanceModel.StartDateLeaderboardRank == 1
                && romanceModel.LeaderboardRank == 1)
            {
                romanceModel.LeaderboardRank = 0;
                romanceModel.LeaderboardPoints = 0;
                romanceModel.LeaderboardTier = romanceModel.LeaderboardTier + 1;
            }

            AddLeaderboardRewards(previousRank);
        }

        private void AddLeaderboardRewards(int previousRank)
        {
            var tierConfig = romanceModel.GetLeaderboardTierConfig(romanceModel.LeaderboardTier);
            if (tierConfig == null || tierConfig.rewards == null)
            {
                return;
            }

            foreach (var rewardsConfig in tierConfig.rewards)
            {
                // add rewards if the user achieved new rank position
                if (rewardsConfig.rank < previousRank && rewardsConfig.rank >= romanceModel.LeaderboardRank)
                {
                    if (rewards == null)
                    {
                        rewards = new List<GameResourceTransaction>();
                    }
                    var checkpointName = $"LeaderboardReward_{romanceModel.LeaderboardTier}_{rewardsConfig.rank}";
                    if (!checkpoints.HasCheckpoint(checkpointName))
                    {
                        checkpoints.Update(checkpointName, 1);
                        rewards.AddRange(rewardsConfig.resourceTransaction);
                    }
                } 
            }
        }

        private void SetCheatedCharacter()
        {
            // Asks the model for a character who catches cheating involving this character. A null
            // result leaves every character unchanged.
            string catchCharacterId = romanceModel.GetCharacterIdWhoCatchesCheating(character.id);
            if (catchCharacterId != null)
            {
                SwitchToCheatedState(catchCharacterId);
            }
        }

        private void SwitchToCheatedState(string characterId)
        {
            RomanceCharacterData characterData = romanceModel.GetCharacterData(characterId);
            // Both timers are absolute. The catching character's call is at now plus
            // cheatCallTime, and the model-wide temptation pause lasts until now plus
            // temptationCheatingPauseTime.
            characterData.cheatCallTimestamp = timeProvider.Timestamp + romanceModel.Config.cheatCallTime;
            romanceModel.TemptationPauseTimestamp = timeProvider.Timestamp + romanceModel.Config.temptationCheatingPauseTime;
            characterData.dateState = RomanceDateState.Cheated;
        }

        private void SaveLastQuestsLastScene()
        {
            // This runs only when a location config exists and the current location id is
            // non-empty. It stores that location's scene name as the quest location.
            if (locationConfig != null && !string.IsNullOrEmpty(locationModel.CurrentLocationId))
            { 
                var config = locationConfig.GetLocationConfig(locationModel.CurrentLocationId);
                locationModel.QuestCurrentLocationId = config.SceneName;
            }
        }

        private void SetWeddingCheckpoint(RomanceCharacterData characterData)
        {
            // The key is built from the character's name, so every date with that character shares
            // one checkpoint.
            string key = "Wedding_" + character.name;
            //This is a re-play
            if (checkpoints.HasCheckpoint(key))
            {
                return;
            }
            // Only milestone level 5 writes the checkpoint, and the early return above keeps it
            // from being written again.
            if (characterData.milestoneLevel == 5)
            {
                checkpoints.Update(key, 1);
            }
        }
    }
}
