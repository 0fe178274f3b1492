/*
 * Grants a pin's reward and spends one Energy as a single batch of resource transactions.
 * ExecutionErrors and Execute both build their transactions through GetTransactions, so the error
 * check looks at exactly the change that Execute applies. Only resourceConfig and resourceValue,
 * given at construction, shape the result.
 */
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.Enums;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.Configs;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using FenbeVex.Utilities.RandomGenerators;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.LocationSystem;
using UnityEngine;

namespace Hollywood.Views.QuestsViews.CashQuest
{
    public class CashPinClickCommand : Command
    {
        [Inject]
        IRandomGenerator random;
        [Inject]
        GameConfig gameConfig;
        [Inject]
        IResourceUtils resUtils;
        [Inject]
        IQuestsModel quests;
        [Inject]
        ITimeProvider timeProvider;
        [Inject]
        ITrackingUtilities tracking;
        [Inject]
        IQuestUtilities questUtils;
        [Inject]
        LocationModel locationModel;
        [Inject]
        IGameResourceCollection gameResources;
        [Inject]
        FenbeVex.UserResourceEngine.Models.IGameResourceModel resModel;
        private GameResourceConfig resourceConfig;
        private int resourceValue;

        public CashPinClickCommand(string objectName, GameResourceConfig resourceConfig, int resourceValue)
        {
            this.resourceConfig = resourceConfig;
            this.resourceValue = resourceValue;
        }

        /// <summary>
        /// Checks the reward and the Energy cost against resModel without applying them.
        /// </summary>
        public override CommandError[] ExecutionErrors
        {
            get
            {
                GameResourceTransaction[] trans = GetTransactions();
                return resUtils.GetApplyTransactionsErrors(trans, resModel);
            }
        }

        public override CommandResult Execute()
        {
            GameResourceTransaction[] trans = GetTransactions();
            // Both transactions go into one InGame batch, so the reward and the Energy cost are
            // applied together.
            resUtils.ApplyTransactions(new TransactionBatch { transaction = trans, type = TransactionBatchType.InGame });
            CommandResult sccess = new CommandResult(true, true);
            return sccess;
        }

        GameResourceTransaction[] GetTransactions()
        {
            // Example: resourceConfig for a cash resource with resourceValue 5 gives +5 of that
            // resource and -1 Energy.
            GameResourceTransaction[] res = new GameResourceTransaction[]
            {
                new GameResourceTransaction(resourceConfig, resourceValue),
                QuestLogicExtensions.ToTransaction(GameResourceEnum.Energy, gameResources, -1)
            };
            return res;
        }
    }
}
