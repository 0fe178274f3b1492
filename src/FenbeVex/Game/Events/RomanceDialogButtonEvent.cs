/*
 * Game event carrying a character id and a world position.
 */
using FenbeVex.IoC.Events;
using UnityEngine;

namespace FenbeVex.Game.Events
{
    public class RomanceDialogButtonEvent : GameEvent
    {
        public string characterId;
        public Vector3 position;
    }
}
