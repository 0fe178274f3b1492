namespace FenbeVex.QuestEngine.Configs
{
    /// <summary>
    /// Value 2 is not used. Keep the stored values fixed.
    /// </summary>
    public enum QuestTypeEnum
    {
        /// <summary>
        /// A quest that can be acquired by the player and once completed will run automatically upon loading
        /// Adventure Quests. Only one at a time can be active.
        /// </summary>
        Grind = 0,
        /// <summary>
        /// A quest that in order to participate requires the player to start a quest.
        /// Quest is part of main story and usually has mandatory dialogs.
        /// Only one story quest can be active.
        /// </summary>
        Story = 1,
        /// <summary>
        /// A quest tied to a relationship character.
        /// </summary>
        Relationship = 2,
        /// <summary>
        /// A quest that can be accepted by the player and is available for a specified duration.
        /// </summary>
        Repeatable = 3,

        /// <summary>
        /// Quest which user has to open at least once after the quest activation.
        /// </summary>
        NewFeature = 4,

        /// <summary>
        /// Tappable quest or episode. Can be activated only from defined locations on the map.
        /// </summary>
        Tappable = 5,

        /// <summary>
        /// Rewards scale with the player's level.
        /// </summary>
        Standard = 6,

        /// <summary>
        /// Task pins are set up in a random order.
        /// </summary>
        Order = 7,

        None = -1
    }
}
