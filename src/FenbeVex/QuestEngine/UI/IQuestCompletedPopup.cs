/*
 * Declares a quest-completed popup filled from one data object, plus info-text setup.
 */
using FenbeVex.Core.UI;
using FenbeVex.Utilities;

namespace FenbeVex.QuestEngine.UI
{
    public interface IQuestCompletedPopup : IPopUpView, IMonoBehaviour
    {
        void SetData(QuestCompletedPopupData data);
        void InitInfoText();
    }
}
