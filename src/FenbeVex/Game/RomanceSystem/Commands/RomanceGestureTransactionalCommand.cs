/*
 * Passes a list of game resource transactions to the shared transactional base class and tags the
 * batch as an in-game batch through TransactionBatchType.
 */
using System.Collections.Generic;
using FenbeVex.Game.Controller.Commands;
using FenbeVex.UserResourceEngine.Models;

namespace FenbeVex.Game.RomanceSystem.Commands
{
    public class RomanceGestureTransactionalCommand : AbstractTransactionalCommand
    {
        public RomanceGestureTransactionalCommand(IList<GameResourceTransaction> transactions) : base(transactions)
        {
            
        }
        protected override TransactionBatchType TransactionBatchType => TransactionBatchType.InGame;
    }
}
