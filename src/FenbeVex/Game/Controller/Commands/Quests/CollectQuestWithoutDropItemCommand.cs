/*
 * Collects a quest exactly as CollectQuestCommand does, passing every constructor argument through
 * unchanged. The one difference is that the main reward batch is applied as InGameWithoutDropItem
 * instead of InGame, while the separate clue batch keeps its own InGame type.
 */
using System.Collections.Generic;
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.QuestEngine.Models;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;

namespace FenbeVex.Game.Controller.Commands.Quests
{
    public class CollectQuestWithoutDropItemCommand : CollectQuestCommand
    {
        public CollectQuestWithoutDropItemCommand(QuestModel quest, IList<GameResource> pendingResources = null, bool debugForceCompletion = false, bool debugSkipQuestUpdating = false, bool dispatchEvent = true)
            : base(quest, pendingResources, debugForceCompletion, debugSkipQuestUpdating, dispatchEvent)
        {
        }

        protected override TransactionBatchType GetTransactionType()
        {
            return TransactionBatchType.InGameWithoutDropItem;
        }
    }

}
