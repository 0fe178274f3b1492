/*
 * Career level-up reward: a serializable LevelUpReward with nothing added.
 */
using System;

namespace FenbeVex.RewadsSystem
{
    [Serializable]
    public class CareerLevelUpReward : LevelUpReward
    {
        
        public CareerLevelUpReward()
        {
        }
    }
}
