namespace Hollywood.Views.DialogSystemViews
{
    /// <summary>
    /// Conversation bubble shown on the world canvas next to the speaking character.
    /// </summary>
    public interface ICharacterConversationView : IConversationView
    {
    }
}
