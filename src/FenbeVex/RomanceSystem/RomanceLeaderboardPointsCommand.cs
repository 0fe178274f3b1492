/*
 * Applies inactivity decay to the player's leaderboard points within a tier. The start time is the
 * later of the latest character trigger-date time and the stored penalty mark. One point is lost
 * per configured number of whole minutes since then. The rank helper then recomputes rank and
 * points from the reduced total. Finally, the penalty mark advances by exactly the minutes that
 * were charged.
 */
using FenbeVex.IoC.Commands;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
    public class RomanceLeaderboardPointsCommand : Command
    {
        [FenbeVex.IoC.Inject]
        private IRomanceModel romanceModel;
        [FenbeVex.IoC.Inject]
        private ITimeProvider timeProvider;

        private RomanceLeaderboardTierConfig tierConfig;

        public RomanceLeaderboardPointsCommand(RomanceLeaderboardTierConfig tierConfig)
        {
            this.tierConfig = tierConfig;
        }

        public override CommandResult Execute()
        {
            int usersCount = tierConfig.users.Length;
            // Only ranks 1 through usersCount are decayed. Rank 0, and any rank past the tier's
            // user list, skip straight to a successful result.
            if (romanceModel.LeaderboardRank != 0 && romanceModel.LeaderboardRank < usersCount + 1)
            {
                int lastActiveTimestamp = GetLastDateTimestamp();
                // No character has a positive trigger-date time, so there is no activity time to
                // measure from. The command returns with false as its second result flag.
                if (lastActiveTimestamp == 0)
                {
                    return new CommandResult(true, false);
                }

                int penaltyTimestamp = romanceModel.LeaderboardPenaltyTimestamp;
                int startTimestamp = lastActiveTimestamp <= penaltyTimestamp ? penaltyTimestamp : lastActiveTimestamp;

                int secondsPassed = (timeProvider.Timestamp - startTimestamp);
                float minutesPassed = Mathf.Floor((float)secondsPassed / 60);
                int minutesForEachPointLost = tierConfig.minutesForEachPointLost;
                // Example: 430 seconds floor to 7 minutes. At 3 minutes per point that loses 2
                // points, and the mark later advances 360 seconds, leaving 70 seconds counted
                // toward the next point.
                int losePoints = Mathf.FloorToInt((float)minutesPassed / minutesForEachPointLost);

                romanceModel.LeaderboardPoints -= losePoints;
                var rankPointsHelper = new RomanceLeaderboardRankPointsHelper();
                var playerViewData = rankPointsHelper.Get(romanceModel.LeaderboardRank, romanceModel.LeaderboardPoints, tierConfig);
                romanceModel.LeaderboardRank = playerViewData.rank;
                romanceModel.LeaderboardPoints = playerViewData.points;
                // Advancing by the whole charged intervals marks that time as already charged and
                // keeps the leftover minutes for the next run.
                romanceModel.LeaderboardPenaltyTimestamp = startTimestamp + losePoints * minutesForEachPointLost * 60;
            }

            return new CommandResult(true, true);
        }

        /// <summary>
        /// Returns the largest triggerDateTimestamp across all characters. It returns 0 when there
        /// are no characters or none has a positive value.
        /// </summary>
        private int GetLastDateTimestamp()
        {
            int timestamp = 0;
            foreach (var character in romanceModel.RomanceCharacters.Values)
            {
                if (character.triggerDateTimestamp > timestamp)
                {
                    timestamp = character.triggerDateTimestamp;
                }
            }

            return timestamp;
        }
    }
}
