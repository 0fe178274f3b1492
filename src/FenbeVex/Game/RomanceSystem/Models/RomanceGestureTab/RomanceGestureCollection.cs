/*
 * Holds a single gestures config in a settable property and has no other state or behaviour.
 */
using FenbeVex.RomanceSystem.Configs;
using UnityEngine;

namespace FenbeVex.Game.RomanceSystem.Models.RomanceGestureTab
{
    public class RomanceGestureCollection
    {
        public RomanceGestureCollection()
        {
        
        }

        public RomanceGesturesConfig RomanceGesturesConfig { get; set; }
    }
}
