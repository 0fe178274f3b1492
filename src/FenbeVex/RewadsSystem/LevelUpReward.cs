/*
 * Serializable base for level-up rewards: the level and the resource transactions granted on
 * reaching it.
 */
using System;
using FenbeVex.UserResourceEngine.Models;
using UnityEngine;

namespace FenbeVex.RewadsSystem
{
    [Serializable]
    public class LevelUpReward
    {
        public int level;
        
        public GameResourceTransaction[] gameResourceRewards;
    }
}
