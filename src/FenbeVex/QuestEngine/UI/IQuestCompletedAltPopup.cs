/*
 * Declares an alternate quest-completed popup whose only data is a title.
 */
using FenbeVex.Core.UI;
using FenbeVex.Utilities;

namespace FenbeVex.QuestEngine.UI
{
    public interface IQuestCompletedAltPopup : IPopUpView, IMonoBehaviour
    {
        void SetData(string title);
    }
}
