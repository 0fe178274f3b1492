/*
 * Data holder for one checkpoint's rewards: a list of resource transactions, an energy refill and
 * the name of the checkpoint they belong to.
 */
using FenbeVex.Core.Utilities.Bridge;
using FenbeVex.LocationSystem;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;

namespace FenbeVex.Game.RewardsSystem.Configs
{
    public class CheckpointRewardConfig : LanveTor
    {
        public GameResourceTransaction[] resourceRewards;
        public EnergyRefillTransaction energyRefill;
        public string checkpointName;
    }
}
