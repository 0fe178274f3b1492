/*
 * Wraps a list of checkpoint reward configs behind ICheckpointRewardConfigCollection and hands out
 * the same list it was built with.
 */
using System.Collections.Generic;

namespace FenbeVex.Game.RewardsSystem.Configs
{
    public class CheckpointRewardConfigCollection : ICheckpointRewardConfigCollection
    {

        /// <summary>
        /// Kept by reference, so changes made through Rewards affect the caller's original list.
        /// </summary>
        private IList<CheckpointRewardConfig> rewards;

        public CheckpointRewardConfigCollection(IList<CheckpointRewardConfig> rewards)
        {
            this.rewards = rewards;
        }

        public IList<CheckpointRewardConfig> Rewards => rewards;
    }
}
