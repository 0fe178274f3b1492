namespace FenbeVex.Game.CareerSystem.Gates
{
    /// <summary>
    /// Determines current career tier (and therefore energy cost) from a player's follower
    /// level count and the Gate offerings.
    /// </summary>
    public interface ICareerTiersModel
    {
        /// <summary>
        /// Determines the current Tier the player can work towards, with all the Energy
        /// costs that belong to it.
        /// </summary>
        /// <returns>The tier.</returns>
        int GetTier();
    }
}
