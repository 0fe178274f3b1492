/*
 * Event describing a navigation click, along with the door view and drop-down panel involved.
 */
using FenbeVex.IoC.Events;
using FenbeVex.LocationSystem;
using UnityEngine;

namespace FenbeVex.Game.Events
{
    public class NavigationEvent : GameEvent
    {
        public enum NavigationEventType
        {
            DoorClicked,
            NavigationButtonClicked,
            ExitLocationClicked,
            MapClicked
        }

        public NavigationEventType type;
        public IDoorView doorView;
        public Transform dropDownPanel;
    }
}
