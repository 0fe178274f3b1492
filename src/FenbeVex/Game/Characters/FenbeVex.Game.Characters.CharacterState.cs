namespace FenbeVex.Game.Characters
{
    /// <summary>
    /// Character state.
    /// </summary>
    public enum CharacterState
    {
        /// <summary>
        /// Order matters if values are stored.
        /// </summary>
        Unlocked,
        Locked,
        Disabled
    }
}
