/*
 * Holds one local offset per pin slot; its length sets how many pins PinGroupView can hold.
 */
using FenbeVex.Configs;
using UnityEngine;

namespace FenbeVex.Game.DynamicPins
{
    public class PinGroupViewConfig : ScriptableObject
    {
        public Vector3[] pinsOffsets;
    }
}
