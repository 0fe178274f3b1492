/*
 * State data for a slot whose gesture is ready to collect. It records the character the reward
 * belongs to and the reward transactions, with State fixed at Collect.
 */
using System;
using System.Collections.Generic;
using FenbeVex.UserResourceEngine.Models;
using Newtonsoft.Json;
using UnityEngine;

namespace FenbeVex.Game.RomanceSystem.Models.RomanceGestureTab
{
    [Serializable]
    public class RomanceGestureSloteCollectStateData : IRomanceGestureSlotStateData
    {
        /// <summary>
        /// Used by JSON deserialization, which creates the object and then sets its properties.
        /// </summary>
        public RomanceGestureSloteCollectStateData()
        {
            
        }

        public RomanceGestureSloteCollectStateData(string characterId, List<GameResourceTransactionRaw> rewardResources)
        {
            RewardResources = rewardResources;
            CharacterId = characterId;
        }

        public List<GameResourceTransactionRaw> RewardResources { get; set; }

        public string CharacterId { get; set; }

        public RomanceGestureSlotData.RomanceGestureSlotState State =>
            RomanceGestureSlotData.RomanceGestureSlotState.Collect;
    }
}
