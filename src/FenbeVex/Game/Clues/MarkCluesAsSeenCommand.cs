/*
 * Marks each given clue as seen by setting the checkpoint "ClueRevealed_" plus the clue id to 1 in
 * the supplied checkpoint model, and applies any rewards the clue carries. Each clue's rewards go
 * out as their own InGame transaction batch, in list order. ExecutionErrors is the validation
 * side: it reports clues whose checkpoint already exists and any reward that the resource
 * utilities reject against the current resource model.
 */
using FenbeVex.UserResourceEngine;
using UnityEngine;
using FenbeVex.IoC.Commands;
using FenbeVex.IoC;
using System.Collections.Generic;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.CheckpointSystem;
using FenbeVex.Utilities;

namespace FenbeVex.Game.Clues
{
    public class MarkCluesAsSeenCommand : Command
    {
        [Inject]
        private IResourceUtils resUtils;

        [Inject]
        private IGameResourceModel resModel;

        private IList<ClueConfig> clues;
        private ICheckpointModel model;

        public MarkCluesAsSeenCommand(ICheckpointModel model, IList<ClueConfig> clues)
        {
            this.model = model;
            this.clues = clues;
        }

        public override CommandResult Execute()
        {
            foreach (var item in clues)
            {
                // The checkpoint is written before the rewards are applied.
                model.Update("ClueRevealed_" + item.id, 1);
                if (item.rewards != null)
                {
                    resUtils.ApplyTransactions(new TransactionBatch()
                    {
                        type = TransactionBatchType.InGame,
                        transaction = item.rewards
                    });
                }
            }
            // The result is the same no matter how many clues were processed, including none.
            return new CommandResult(true, true);
        }
        
        public override CommandError[] ExecutionErrors
        {
            get 
            {
                var errors = base.ExecutionErrors.ToList();
                CheckpointVO checkpoint;
                // A clue listed twice is checked against the model only as it stands before
                // execution, so both entries pass this check.
                foreach (var item in clues)
                {
                    // Any existing checkpoint counts as viewed, whatever its value.
                    if (model.Get("ClueRevealed_" + item.id, out checkpoint)) 
                    {
                        errors.Add(new CommandError("Clue " + item.resourceName + " is already viewed"));
                    }
                    if (item.rewards != null)
                    {
                        // Each clue's rewards are validated separately against the unchanged
                        // model, not as a combined total across clues.
                        errors.AddRange(resUtils.GetApplyTransactionsErrors(item.rewards, resModel));
                    }
                }
                return errors.ToArray();
            }
        }
    }
}
