/*
 * Configures one reminder popup: the quest that starts its count, how many collected quests pass
 * between showings, and the popup to display.
 */
using FenbeVex.Core.Utilities.Bridge;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.UI;
using UnityEngine;

namespace FenbeVex.ReminderSystem
{
    public class ReminderConfig : LanveTor
    {
        [Tooltip("Number Of Quests To Remind")] public int numberOfQuestsToRemind;
        public QuestConfig startingQuest;
        public CustomPopupRef customPopupRef;
    }
}
