/*
 * View data for a leaderboard list, in which each user entry holds a name, a rank and a flag
 * marking the player.
 */
using System.Collections.Generic;

namespace FenbeVex.RomanceSystem
{
	public class RomanceLeaderboardViewData
	{
		public IList<RomanceLeadeboardUserViewData> users;
	}

	public class RomanceLeadeboardUserViewData
	{
		public string userName;
		public int rank;
		public bool isPlayer;
	}
}
