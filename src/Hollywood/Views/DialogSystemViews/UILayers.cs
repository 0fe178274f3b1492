namespace Hollywood.Views.DialogSystemViews
{
    /// <summary>
    /// Sorting orders of the character models shown on the phone call screen.
    /// </summary>
    public static class UILayers
    {
        public const int PlayerCharacter = 3;
        public const int Character = 4;
    }
}
