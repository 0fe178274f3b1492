/*
 * State data for a slot waiting out a cooldown. It holds the start time and the length in seconds,
 * the character involved and the reward transactions, with State fixed at Cooldown.
 */
using System;
using System.Collections.Generic;
using FenbeVex.UserResourceEngine.Models;
using Newtonsoft.Json;
using UnityEngine;

namespace FenbeVex.Game.RomanceSystem.Models.RomanceGestureTab
{
    [Serializable]
    public class RomanceGestureSloteCooldownStateData : IRomanceGestureSlotStateData
    {
        public RomanceGestureSloteCooldownStateData()
        {
            
        }

        /// <summary>
        /// The start time and the length are stored separately, and nothing in this class combines
        /// them into an end time.
        /// </summary>
        public RomanceGestureSloteCooldownStateData(string characterId, int startTimeInSeconds, int cooldownInSeconds, List<GameResourceTransactionRaw> rewardResources)
        {
            StartTimeInSeconds = startTimeInSeconds;
            CooldownInSeconds = cooldownInSeconds;
            RewardResources = rewardResources;
            CharacterId = characterId;
        }

        public List<GameResourceTransactionRaw> RewardResources { get; set; }

        public int CooldownInSeconds { get; set; }

        public int StartTimeInSeconds { get; set; }
        
        public string CharacterId { get; set; }
        
        public RomanceGestureSlotData.RomanceGestureSlotState State => RomanceGestureSlotData.RomanceGestureSlotState.Cooldown;
    }
}
