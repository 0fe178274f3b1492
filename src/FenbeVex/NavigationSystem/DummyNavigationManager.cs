/*
 * Each navigation event tries to open the event's door with its drop-down panel right away, and
 * scene loads trigger nothing.
 */
using FenbeVex.Game.Events;
using FenbeVex.LocationSystem;
using UnityEngine;

namespace FenbeVex.NavigationSystem
{
    public class DummyNavigationManager : NavigationManager, INavigationManager
    {
        protected override void NavigationEventHandler(NavigationEvent e)
        {
            var door = e.doorView;
            TryToOpenDoor(door, door.GetDropDownPanel(), false);
        }

        protected override void HandleSceneLoaded(SceneSwitchParams obj)
        {
        }
    }
}
