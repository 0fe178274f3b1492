namespace FenbeVex.Game.CareerSystem.Gates
{
    /// <summary>
    /// Gate checks based on a follower count.
    /// </summary>
    public interface ICareerGatesModel
    {
        /// <summary>
        /// True when the follower count reaches the current gate.
        /// </summary>
        bool IsGateReached(int followers);

        /// <summary>
        /// Discover what mission index we need to complete before we unlock the next Gate
        /// </summary>
        /// <returns>The episode index to unblock.</returns>
        /// <param name="followers">Followers count.</param>
        int GetEpisodeIndexToUnblock(int followers);

        /// <summary>
        /// Discover the index of the next achievable, not complete nor locked, current Gate
        /// </summary>
        /// <returns>The gate index.</returns>
        /// <param name="followers">Followers count.</param>
        int GetGateIndex(int followers);
    }
}
