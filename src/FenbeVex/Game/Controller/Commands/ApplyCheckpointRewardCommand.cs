/*
 * Grants a checkpoint reward once. The resource rewards and the optional energy refill are
 * combined into one InGame transaction batch and applied, and then the reward's checkpoint is set
 * to 1. ExecutionErrors adds a CheckpointAlreadyReached error to the base errors when that
 * checkpoint is already reached, so the same reward is refused a second time by any caller that
 * checks errors.
 */
using FenbeVex.CheckpointSystem;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.Utilities;
using System.Collections.Generic;
using FenbeVex.UserResourceEngine;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.Game.RewardsSystem.Configs;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.UserResourceEngine.Models;

namespace FenbeVex.Game.Controller.Commands
{
    public class ApplyCheckpointRewardCommand : Command
    {
        [Inject]
        private ICheckpointModel checkpointModel;

        [Inject]
        private IResourceUtils resUtils;

        private CheckpointRewardConfig reward;

        public ApplyCheckpointRewardCommand(CheckpointRewardConfig reward)
        {
            this.reward = reward;
        }

        public override CommandResult Execute()
        {
            // Copies into a new list so that adding the refill never changes the config's array; a
            // null array counts as no rewards. Two rewards plus a refill give three transactions.
            var transactions = reward.resourceRewards == null ? new List<BaseGameTransaction>() : new List<BaseGameTransaction>(reward.resourceRewards);
            if (reward.energyRefill != null)
                transactions.Add(reward.energyRefill);
            resUtils.ApplyTransactions(new TransactionBatch()
            {
                transaction = transactions.ToArray(),
                type = TransactionBatchType.InGame
            });
            // The checkpoint is marked only after the transactions have been applied.
            checkpointModel.Update(reward.checkpointName, 1);
            return new CommandResult(true, true);
        }

        public override CommandError[] ExecutionErrors
        {
            get
            {
                var errors = new List<CommandError>(base.ExecutionErrors);
                // Uses the same checkpoint name and target value of 1 that Execute writes.
                if (checkpointModel.IsReached(reward.checkpointName, 1, false))
                {
                    errors.Add(new CommandError(CommandError.ErrorCode.CheckpointAlreadyReached, "Can not apply Tutorial rewards: Checkpoint already reached"));
                }
                return errors.ToArray();
            }
        }
    }
}
