/*
 * Grants a gesture's relationship reward to one character. Execute looks up the gesture config by
 * id and the character config by character id, then applies one in-game transaction to that
 * character's relationship points. It then applies any pending transactions as a separate batch.
 * Both ids come from the constructor, and the [Inject] fields must be filled before Execute runs,
 * which is why the dialog state injects the command before executing it.
 */
using Hollywood.Models;
using FenbeVex.Configs;
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.GameLifecycle;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;

namespace FenbeVex.GestureSystem
{
    public class GestureCollectCommand : Command
    {
        [Inject]
        private GlobalModel globalModel;

        [Inject]
        private IResourceUtils resourceUtils;

        [Inject]
        private IGestureConfigCollection gestureConfigCollection;

        [Inject]
        private FenbeVex.Configs.ICharacterCollectionConfig characterCollection;

        private string id;
        private string characterId;

        public GestureCollectCommand(string id, string characterId)
        {
            this.id = id;
            this.characterId = characterId;
        }

        public override CommandResult Execute()
        {
            var gsConfig = gestureConfigCollection.GetConfig(id);
            var charcConfig = characterCollection.GetCharacterConfig(characterId);

            // A gesture with relationshipRewards 5 yields a transaction with minValue 5 on this
            // character's relationship points resource.
            var trans = new GameResourceTransaction
            {
                minValue = gsConfig.relationshipRewards,
                resource = charcConfig.relationShipPoints,
            };
            
            resourceUtils.ApplyTransaction(trans, TransactionBatchType.InGame);

            // Any pending transactions are taken and applied together as one PendingApply batch,
            // each mapped to a transaction of its resource and amount; a null or empty result
            // skips this step.
            var pendingTransactions = resourceUtils.GetAndResetPendingTransactions();
            if (pendingTransactions != null && pendingTransactions.Count > 0)
            {
                var pendingBatches = pendingTransactions
                    .Select(x => x.resource.ToTransaction(x.amount))
                    .ToArray();

                resourceUtils.ApplyTransactions(new TransactionBatch
                {
                    transaction = pendingBatches,
                    type = TransactionBatchType.PendingApply
                });
            }
            
            return Success;
        }
    }
}
