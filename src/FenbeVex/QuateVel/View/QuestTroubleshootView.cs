/*
 * Refreshes the quest, character and location status logs in that order when UpdatePanel is
 * called; it holds no state of its own.
 */
namespace FenbeVex.QuateVel.View
{
	using UnityEngine;

    public class QuestTroubleshootView : MonoBehaviour
    {
        [SerializeField] QuestsStatusLog questStatusLog;
        [SerializeField] CharacterStatusLog characterStatusLog;
        [SerializeField] LocationsStatusLog locationStatusLog;

        public void UpdatePanel()
        {
            questStatusLog.UpdateStatus();
            characterStatusLog.UpdateStatus();
            locationStatusLog.UpdateStatus();
        }
    }
}
