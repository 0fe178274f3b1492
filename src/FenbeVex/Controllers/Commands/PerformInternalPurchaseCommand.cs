/*
 * Buys a store item with the player's soft or hard currency. ExecutionErrors checks the currency
 * type, the balance and any extra resource requirements. Execute puts the item's own transactions
 * and a withdrawal of the price into one batch, applies it, reports the purchase to tracking by
 * item kind, and sets the FirstPurchase checkpoint the first time.
 */
using FenbeVex.CheckpointSystem;
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.Enums;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.Game.PlayerImageSystem;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.Store;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FenbeVex.Controllers.Commands
{
    public class PerformInternalPurchaseCommand : Command
    {
        [Inject]
        private ITrackingUtilities track;
        [Inject]
        private ILogger logger;
        [Inject]
        private ICheckpointModel checkpointModel;
        [Inject]
        private IResourceUtils resUtils;

        private PurchaseItem purchaseItem;
        private IGameResourceCollection gameResourcesConfig;

        public PerformInternalPurchaseCommand(PurchaseItem purchaseItem, IGameResourceCollection gameResourcesConfig)
        {
            this.purchaseItem = purchaseItem;
            this.gameResourcesConfig = gameResourcesConfig;
        }

        public override CommandResult Execute()
        {
            // Any currency type other than SoftCurrency is charged in Diamonds here;
            // ExecutionErrors is where other types are rejected.
            var gameResource = purchaseItem.currencyType == CurrencyType.SoftCurrency ? GameResourceEnum.Cash : GameResourceEnum.Diamonds;
            var baseItemTrans = new List<BaseGameTransaction>(purchaseItem.ToTransactions());
            // The price is negated after Math.Abs, so the amount is a withdrawal whether the
            // configured price is positive or negative: 50 and -50 both become -50.
            var moneyTrans = gameResource.ToTransaction(gameResourcesConfig, -Math.Abs(purchaseItem.price));
            baseItemTrans.Add(moneyTrans);
            resUtils.ApplyTransactions(new TransactionBatch
            {
                transaction = baseItemTrans.ToArray(),
                type = GetTransactionType()
            });

            if (purchaseItem.IsPlayerImageItem)
            {
                // Only the first player image item decides the tracking category and the tracked
                // name.
                var isGearItem = purchaseItem.playerImageItems[0].item.IsGearItem();

                if (isGearItem)
                {
                    track.TrackPurchase("Career Gear Items", purchaseItem.playerImageItems[0].item.name, moneyTrans.resource, moneyTrans.minValue);
                }
                else
                {
                    track.TrackPurchase("Furniture", purchaseItem.playerImageItems[0].item.name, moneyTrans.resource, moneyTrans.minValue);
                }
            }
            else if (purchaseItem.IsResourceItem)
            {
                track.TrackPurchase("Game Resource", GetPurchaseItemLabel(purchaseItem), moneyTrans.resource, moneyTrans.minValue);
            }
            else
            {
                // Items that are neither player image nor resource items are still bought; only
                // tracking is skipped, with a warning.
                logger.LogWarning(GetType().Name, "tracking not implemented yet");
            }

            // The checkpoint is written only once, on the first purchase.
            if (!checkpointModel.HasCheckpoint("FirstPurchase"))
            {
                checkpointModel.Update("FirstPurchase", 1);
            }

            return new CommandResult(isSuccessful: true, isFlushAllow: true);
        }

        public override CommandError[] ExecutionErrors
        {
            get
            {
                // Errors are accumulated, starting from the base class errors, rather than
                // returned at the first failure.
                var errors = new List<CommandError>(base.ExecutionErrors);
                if (purchaseItem.currencyType != CurrencyType.SoftCurrency && purchaseItem.currencyType != CurrencyType.HardCurrency)
                {
                    errors.Add(new CommandError("Currency type not suppored " + purchaseItem.currencyType));
                }
                else
                {
                    var gameResourceConfig = purchaseItem.currencyType == CurrencyType.SoftCurrency
                            ? GameResourceEnum.Cash.ResourceEnumToConfig(gameResourcesConfig)
                            : GameResourceEnum.Diamonds.ResourceEnumToConfig(gameResourcesConfig);

                    var withdrawValue = resUtils.GetValue(gameResourceConfig);
                    // The shortfall goes with the error: a price of 120 against a balance of 100
                    // gives a ResourceError of 20.
                    if (withdrawValue < purchaseItem.price)
                    {
                        var message = string.Format("Not enough {0}, Required {1} Current {2}", gameResourceConfig.resourceName, purchaseItem.price, withdrawValue);
                        errors.Add(new ResourceError(gameResourceConfig, purchaseItem.price - withdrawValue, message));
                    }

                    // Each requirement is checked the same way against its own resource, and each
                    // unmet one adds its own error with its shortfall.
                    if (purchaseItem.requirements != null)
                    {
                        foreach (var requirement in purchaseItem.requirements)
                        {
                            withdrawValue = resUtils.GetValue(requirement.config);
                            if (withdrawValue < requirement.value)
                            {
                                var message = string.Format("Not enough {0}, Required {1} Current {2}", requirement.config.resourceName, requirement.value, withdrawValue);
                                errors.Add(new ResourceError(requirement.config, requirement.value - withdrawValue, message));
                            }
                        }
                    }
                }

                return errors.ToArray();
            }
        }

        public override bool ShouldFlush
        {
            get => true;
        }

        /// <summary>
        /// Virtual, so a subclass can apply the same purchase in a batch of another type.
        /// </summary>
        protected virtual TransactionBatchType GetTransactionType()
        {
            return TransactionBatchType.Purchase;
        }

        private static string GetPurchaseItemLabel(PurchaseItem purchaseItem)
        {
            // The label is the first resource's name and value joined by an underscore, for
            // example Energy_10.
            return purchaseItem.resources[0].resource.name + "_" + purchaseItem.resources[0].Value;
        }
    }
}
