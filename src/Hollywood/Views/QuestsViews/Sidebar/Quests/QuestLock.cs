/*
 * A plain data holder for a quest lock's message, level text, icon and requirement type.
 */
using FenbeVex.LocationSystem;
using UnityEngine;

namespace Hollywood.Views.QuestsViews.Sidebar.Quests
{
    public class QuestLock
    {
        public string message;
        public string levelText;
        public Sprite icon;
        public LocationSystemUtils.LocationRequirements.RequirementType requirementType;
    }
}
