/*
 * Declares a character-selection popup for a quest, set up in one Init call with attachable
 * characters, a resource condition and game resources.
 */
using FenbeVex.Core.UI;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.Utilities;
using System.Collections.Generic;
using FenbeVex.UserResourceEngine.Configs;

namespace FenbeVex.QuestEngine.UI
{
    public interface IQuestCharacterSelectionPopup : IPopUpView, IMonoBehaviour
    {
        void Init(QuestModel quest, AttachableCharacter[] characters, QuestConditionGameResource questConditionGameResource, IList<GameResource> resources);
    }
}
