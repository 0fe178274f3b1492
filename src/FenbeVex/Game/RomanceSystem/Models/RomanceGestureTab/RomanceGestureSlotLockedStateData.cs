/*
 * State data for a locked slot, carrying the resource transactions needed to unlock it. State is
 * fixed at Locked, so saved data carries that value for the converter to read back.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace FenbeVex.Game.RomanceSystem.Models.RomanceGestureTab
{
    [Serializable]
    public class RomanceGestureSlotLockedStateData : IRomanceGestureSlotStateData
    {
        public RomanceGestureSlotLockedStateData()
        {
            
        }

        public RomanceGestureSlotLockedStateData(List<UserResourceEngine.Models.GameResourceTransactionRaw> unlockResources)
        {
            UnlockResources = unlockResources;
        }

        public List<UserResourceEngine.Models.GameResourceTransactionRaw> UnlockResources { get; set; }

        public RomanceGestureSlotData.RomanceGestureSlotState State => RomanceGestureSlotData.RomanceGestureSlotState.Locked;
    }
}
