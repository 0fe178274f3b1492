/*
 * Level-up reward for player image that adds location state changes to the base level and
 * resources.
 */
using System;
using FenbeVex.LocationSystem;

namespace FenbeVex.RewadsSystem
{
    [Serializable]
    public class PlayerImageLevelUpReward : LevelUpReward
    {
        public LocationStateChange[] locationStateChanges;
        
        public PlayerImageLevelUpReward()
        {
        }
    }
}
