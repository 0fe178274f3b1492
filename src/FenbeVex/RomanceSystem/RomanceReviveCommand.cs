/*
 * Revives a character for a cost. Execute sets the character's milestone state to the one the
 * model returns for revival. If the model names another character who must be broken up with to
 * get engaged, this character's milestone level becomes the Couple milestone level from its
 * milestones config. The cost transaction is applied last.
 */
using FenbeVex.IoC.Commands;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
    public class RomanceReviveCommand : Command
    {
        [FenbeVex.IoC.Inject]
        private IRomanceModel romanceModel;

        [FenbeVex.IoC.Inject]
        private IResourceUtils resUtils;

        [FenbeVex.IoC.Inject]
        private IGameResourceModel resourceModel;

        private string characterId;
        private GameResourceTransaction costTransaction;

        public RomanceReviveCommand(string characterId, GameResourceTransaction costTransaction)
        {
            this.characterId = characterId;
            this.costTransaction = costTransaction;
        }

        public override CommandResult Execute()
        {
            var characterData = romanceModel.GetCharacterData(characterId);
            characterData.milestoneState = romanceModel.GetRevivedMilestoneState(characterId);
            string otherCharacterToBreakup = romanceModel.GetOtherCharacterToBreakupToGetEngaged(characterId);
            // A null id means no other character is named, so the milestone level stays as it was.
            if (otherCharacterToBreakup != null)
            {
                RomanceCharacterMilestonesConfig config = romanceModel.GetMilestonesConfig(characterId);
                characterData.milestoneLevel = 
                    romanceModel.GetMilestioneLevel(RomanceMajorMilestone.Couple, config);
            }
            // The cost is applied after the model writes. Unlike RomanceReplayDateCommand, no
            // StateChanged call follows. ExecutionErrors checks this same transaction against the
            // resource model.
            resUtils.ApplyTransaction(costTransaction, TransactionBatchType.InGame);
            return new CommandResult(true, true);
        }

        public override CommandError[] ExecutionErrors
        {
            get
            {
                CommandError[] result = new CommandError[] { };
                result = resUtils.GetApplyTransactionsErrors(costTransaction, resourceModel);
                return result;
            }
        }
    }
}
