/*
 * Event reporting a click on a UI view and whether it counts as navigation.
 */
using FenbeVex.IoC.Events;
using FenbeVex.UI;

namespace FenbeVex.Game.Events
{
    public class UIClickEvent : GameEvent
    {
        public UIView view;
        public bool navigation;
    }
}
