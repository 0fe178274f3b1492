/*
 * Event that carries a quest model to its subscribers.
 */
using FenbeVex.IoC.Events;
using FenbeVex.QuestEngine.Models;

namespace FenbeVex.Game.Events
{
    public class QuestModelEvent : GameEvent
    {
        public QuestModel quest;
    }
}
