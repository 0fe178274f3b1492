using FenbeVex.Configs;
using FenbeVex.Core.UI;
using FenbeVex.DialogEngine.Scripts;

namespace Hollywood.Views.DialogSystemViews
{
    /// <summary>
    /// Ringing phone prompt that opens a phone conversation.
    /// </summary>
    public interface IPhoneView : IUIView
    {
        void Ring(Conversation conversation, CharacterConfig character = null);
    }
}
