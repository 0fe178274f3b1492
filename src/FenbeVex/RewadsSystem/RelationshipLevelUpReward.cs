/*
 * Level-up reward for relationships that adds location state changes to the base level and
 * resources.
 */
using System;
using FenbeVex.LocationSystem;

namespace FenbeVex.RewadsSystem
{
    [Serializable]
    public class RelationshipLevelUpReward : LevelUpReward
    {
        public LocationStateChange[] locationStateChanges;
        
        public RelationshipLevelUpReward()
        {
        }
    }
}
