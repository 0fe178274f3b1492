/*
 * Serializable grind quest settings; by default a selection expires after 60 seconds and the
 * sidebar shows at most three entries.
 */
using FenbeVex.Configs;
using FenbeVex.Core.Utilities.Bridge;
using UnityEngine;
using FenbeVex.UserResourceEngine.Models;

namespace FenbeVex.QuestEngine.Configs
{
    [System.Serializable]
    public class GrindQuestConfig
    {
        public int grindQuestsSelectionExpirationSec = 60;
        public int availableGrindQuestsSidebarLimit = 3;
        public GameResourceTransaction nextQuestPrice;
        public CharacterConfig[] charactersToAutoCall;
        public QuestConfig questToActivateGeindQuests;
    }
}
