/*
 * Declares a door view tied to a location and a pin state. It can show or hide a notification,
 * return a dropdown panel, refresh icons, handle a click, and hide itself.
 */
using UnityEngine;

namespace FenbeVex.LocationSystem
{
    public interface IDoorView
    {
        LocationConfig Location { get; set; }
        Transform transform { get; }
        PinState CurrentState { get; set; }

        void SetNotificationActive(bool value);
        Transform GetDropDownPanel();
        void UpdateIcons();
        void BaseOnClick();

        void Hide();
    }
}
