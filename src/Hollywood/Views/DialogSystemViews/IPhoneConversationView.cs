using FenbeVex.Configs;
using FenbeVex.DialogEngine.Scripts.Nodes;

namespace Hollywood.Views.DialogSystemViews
{
    /// <summary>
    /// Call screen conversation showing the player and the caller.
    /// </summary>
    public interface IPhoneConversationView : IConversationView
    {
        void ShowCharacterImage(CharacterConfig dialogCharacter);
        void ShowPlayerCharacterImage(Dialog dialog, CharacterConfig playercharacterConfig);
    }
}
