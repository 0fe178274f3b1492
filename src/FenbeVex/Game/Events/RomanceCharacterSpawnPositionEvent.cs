/*
 * Event carrying a spawn Transform and a playerPosition flag for its subscribers.
 */
using FenbeVex.IoC.Events;
using UnityEngine;

namespace FenbeVex.Game.Events
{
    public class RomanceCharacterSpawnPositionEvent : GameEvent
    {
        public bool playerPosition;
        public Transform transform;
    }
}
