/*
 * Event payload carrying the clothing ids saved by SetClothesCommand.
 */
using System.Collections.Generic;
using FenbeVex.IoC.Events;

namespace FenbeVex.Game.Characters
{
    public class SetClothesEvent : GameEvent
    {
        public IEnumerable<string> newClothes;
    }
}
