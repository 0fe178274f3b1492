/*
 * Declares a quest activation popup that takes its quest through a write-only property and exposes
 * start flags and a resource condition.
 */
using FenbeVex.Core.UI;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.Utilities;

namespace FenbeVex.QuestEngine.UI
{
    public interface IQuestActivatePopup : IPopUpView, IMonoBehaviour
    {
        QuestModel myQuest { set; }
        bool startQuestEvent { get; }
        bool attachableCharacters { get; }
        QuestConditionGameResource questConditionGameResource { get;  }
    }
}
