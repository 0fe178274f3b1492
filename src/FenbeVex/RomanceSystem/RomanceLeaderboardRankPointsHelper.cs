/*
 * Turns a player's rank and leftover points into the rank and points to display, using the tier's
 * promotion and demotion thresholds.
 */
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
    public class RomanceLeaderboardRankPointsHelper
    {
        public RomanceLeaderboardRankPointsHelper()
        {
        }

        public RomanceLeaderboardPlayerViewData Get(int playerRank, int playerPoints, RomanceLeaderboardTierConfig leaderboardTierConfig)
        {
			// Zero points means no movement, so the rank and points are returned unchanged.
			if (playerPoints == 0)
			{
				return new RomanceLeaderboardPlayerViewData
				{
					rank = playerRank,
					points = playerPoints
				};
			}

			// Negative points use the demotion threshold, and positive points use the promotion
			// one.
			var numberAdjacentUser = playerPoints <= 0 ? leaderboardTierConfig.rankDownThreshold : leaderboardTierConfig.rankUpThreshold;
			// Rounded toward zero to count the whole thresholds passed. With rank 10, 25 points
			// and a promotion threshold of 10, that is 2 steps, rank 8 and 5 points left. With -12
			// points and a demotion threshold of 5, it is -2 steps, rank 12 and -2 points left.
			var rankAboveThreshold = playerPoints <= 0 ? Mathf.CeilToInt(playerPoints / (float)numberAdjacentUser) : Mathf.FloorToInt(playerPoints / (float)numberAdjacentUser); //  round to ceiling because -5 should be -1
			var availableNumber = leaderboardTierConfig.users.Length;
			var calculatedRank = playerRank - rankAboveThreshold;
			// With 20 users, a computed rank of 25 shows as 21 and -3 shows as 1; the points are
			// not adjusted for the clamp.
			var clampedRank = Mathf.Clamp(calculatedRank, 1, availableNumber + 1); // re-clamp because rank should be 1 - total + 1
			var newPlayerPoints = playerPoints - (rankAboveThreshold * numberAdjacentUser);
			return new RomanceLeaderboardPlayerViewData
			{
				rank = clampedRank,
				points = newPlayerPoints
			};

		}
    }
}
