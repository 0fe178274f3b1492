namespace FenbeVex.RomanceSystem
{
    /// <summary>
    /// GG and BB are doubled grades of G and B; Any matches every interaction.
    /// </summary>
    public enum TraitInteraction
    {
        /// <summary>
        /// Neutral
        /// </summary>
        N = 0,

        /// <summary>
        /// Good Good
        /// </summary>
        GG,

        /// <summary>
        /// Good
        /// </summary>
        G,

        /// <summary>
        /// Bad Bad
        /// </summary>
        BB,

        /// <summary>
        /// Bad
        /// </summary>
        B,

        /// <summary>
        /// Any Interaction
        /// </summary>
        Any
    }
}
