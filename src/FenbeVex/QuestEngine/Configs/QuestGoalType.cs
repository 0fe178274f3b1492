namespace FenbeVex.QuestEngine.Configs
{
    /// <summary>
    /// What the player has to do to meet a quest goal.
    /// </summary>
    public enum QuestGoalType
    {
        /// <summary>
        /// User has to get all pins on scene
        /// </summary>
        Pins,
        /// <summary>
        /// User has to purchase a furniture item
        /// </summary>
        FurnitureItemPurchase,
        /// <summary>
        /// User has to click a specified UI
        /// </summary>
        ClickUI,
        /// <summary>
        /// User has to acquire a specified resource
        /// </summary>
        AcquireResources,

        /// <summary>
        /// User has to bring a specified resource to a level; unlocks the quest when reached
        /// </summary>
        SetResourceLevel,

      
    }
}
