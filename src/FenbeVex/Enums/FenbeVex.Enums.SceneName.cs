namespace FenbeVex.Enums
{
    /// <summary>
    /// This enums holds the scene names for all the scenes in the game
    /// </summary>
    public enum SceneName
    {
        /// <summary>
        /// The start scene.
        /// </summary>
        Start,
        /// <summary>
        /// The main scene.
        /// </summary>
        Main,
        /// <summary>
        /// The prefabs editor scene.
        /// </summary>
        PrefabsEditor,
        /// <summary>
        /// The character animations test scene.
        /// </summary>
        CharacterAnimationTestScene,
        /// <summary>
        /// The poker scene.
        /// </summary>
        PokerScene
    }
}
