using FenbeVex.LocationSystem;
using Hollywood.Views.NavigationSystem;
using UnityEngine;

namespace Hollywood.Views.LocationSystem
{
    /// <summary>
    /// How a door view shows its unlock notification and its quest icon.
    /// </summary>
    public interface IDoorViewUtility
    {
        void Init(IDoorView doorView);

        void ActivateQuestIcon(GameObject go, NavigationDoorQuestView navigationDoorQuestView, bool value);
    }
}
