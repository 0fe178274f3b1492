/*
 * Plain view data that carries the player's leaderboard rank and points.
 */
namespace FenbeVex.RomanceSystem
{
	public class RomanceLeaderboardPlayerViewData
	{
		public int rank;
		public int points;
	}
}
