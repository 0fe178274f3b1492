/*
 * State data for an empty slot: it has no fields, only State fixed at Empty for the converter.
 */
using System;

namespace FenbeVex.Game.RomanceSystem.Models.RomanceGestureTab
{
    [Serializable]
    public class RomanceGestureSloteEmptyStateData : IRomanceGestureSlotStateData
    {
        public RomanceGestureSloteEmptyStateData()
        {
            
        }

        public RomanceGestureSlotData.RomanceGestureSlotState State => RomanceGestureSlotData.RomanceGestureSlotState.Empty;
    }
}
