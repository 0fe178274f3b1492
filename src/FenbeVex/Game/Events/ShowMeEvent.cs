/*
 * Event carrying the quest model that should be shown.
 */
using FenbeVex.IoC.Events;
using FenbeVex.QuestEngine.Models;

namespace FenbeVex.Game.Events
{
    public class ShowMeEvent : GameEvent
    {
        public QuestModel quest;
    }
}
