/*
 * Romance leaderboard tiers; the values count up from Bronze at 0 to Diamond at 4.
 */
namespace FenbeVex.RomanceSystem
{
    public enum RomanceLeaderboardTier
    {
        Bronze,
        Silver,
        Gold,
        Platinum,
        Diamond
    }
}
