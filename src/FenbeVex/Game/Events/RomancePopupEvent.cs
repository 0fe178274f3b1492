/*
 * Event carrying a romance popup view and whether it is shown.
 */
using Hollywood.Views.RomanceViews;
using FenbeVex.IoC.Events;

namespace FenbeVex.Game.Events
{
    public class RomancePopupEvent : GameEvent
    {
        public IRomancePopup view;
        public bool shown;
    }
}
