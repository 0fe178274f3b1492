using System;

namespace FenbeVex.Game.CareerSystem
{
    /// <summary>
    /// Raises OnCareerLevelUp when follower levels grant rewards.
    /// </summary>
    public interface IFollowerLevelupHandler
    {
        event Action<LevelUpData> OnCareerLevelUp;

        /// <summary>
        /// Restore current pending rewards, if any
        /// </summary>
        void Update();

        /// <summary>
        /// Check if there are any rewards to collect that have not been granted yet
        /// </summary>
        /// <returns><c>true</c>, if pending rewards has rewards in them, <c>false</c> otherwise.</returns>
        bool HasPendingRewards();
    }
}
