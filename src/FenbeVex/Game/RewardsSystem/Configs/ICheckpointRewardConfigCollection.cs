/*
 * Declares a collection that exposes its checkpoint reward configs as a single read-only list.
 */
using System.Collections;
using System.Collections.Generic;

namespace FenbeVex.Game.RewardsSystem.Configs
{
    public interface ICheckpointRewardConfigCollection
    {
        IList<CheckpointRewardConfig> Rewards { get; }
    }
}
