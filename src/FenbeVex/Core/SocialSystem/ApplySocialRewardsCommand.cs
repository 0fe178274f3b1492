/*
 * Turns an array of social rewards into in-game grants. Resource amounts and home items become
 * transactions that are applied together as one InGame batch. Clothes are recorded directly as
 * bought items in the dress-up model.
 */
using FenbeVex.IoC.Commands;
using FenbeVex.UserResourceEngine.Utils;
using System.Collections.Generic;
using UnityEngine;
using FenbeVex.IoC;
using Hollywood.Models;
using FenbeVex.UserResourceEngine.Models;

namespace FenbeVex.Core.SocialSystem {
    public class ApplySocialRewardsCommand : Command {
        [Inject]
        private IResourceUtils resUtils;

        [Inject]
        private GlobalModel globalModel;

        private SocialReward[] rewards;

        public ApplySocialRewardsCommand(SocialReward[] rewards) {
            this.rewards = rewards;
        }

        public override CommandResult Execute() {
            List<BaseGameTransaction> transactions = new List<BaseGameTransaction>();
            foreach (SocialReward reward in rewards) {
                // A reward with a resource but a zero amount adds no resource transaction, and one
                // reward can yield both a resource and a home item transaction.
                if (reward.resourceConfig != null && reward.amount != 0) {
                    GameResourceTransaction resourceTransaction = new GameResourceTransaction();
                    resourceTransaction.resource = reward.resourceConfig;
                    resourceTransaction.minValue = reward.amount;

                    transactions.Add(resourceTransaction);
                }

                if (reward.homeItemConfig != null) {
                    GamePlayerImageItemTransaction playerImageItemTransaction = new GamePlayerImageItemTransaction();
                    playerImageItemTransaction.item = reward.homeItemConfig;
                    transactions.Add(playerImageItemTransaction);
                }

                // Clothes bypass the transaction batch and are added by config name straight to
                // the bought-items collection.
                if (reward.clothesConfig != null) {
                    globalModel.dressUpModel.BoughtItems.Add(reward.clothesConfig.name);
                }
            }

            // An empty batch is never sent, so rewards that carry only clothes, or nothing, change
            // only the dress-up model.
            if (transactions.Count > 0) {
                TransactionBatch batch = new TransactionBatch();
                batch.transaction = transactions.ToArray();
                batch.type = TransactionBatchType.InGame;
                resUtils.ApplyTransactions(batch);
            }

            return new CommandResult(true, true);
        }
    }
}
