/*
 * Game event carrying a Type and a Transform for its listeners.
 */
using FenbeVex.IoC.Events;
using System;
using UnityEngine;

namespace FenbeVex.Game.Events
{
    public class GameObjectEvent : GameEvent
    {
        public Type type;
        public Transform transform;
    }
}
