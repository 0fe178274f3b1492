/*
 * Records a clothing gift for a friend and charges the player for it. Each item name is added to
 * the player's pending gifts for UserID, creating the set on first use, and each item is tracked
 * with its own per-item transaction. The friend's bought items then absorb the whole pending set
 * for that user. Finally, the summed soft and hard prices are deducted, and the total status bonus
 * is added to the PlayerImage resource, all in one transaction batch. The result is always
 * success.
 */
using System.Collections.Generic;
using FenbeVex.Controllers.Commands.Quests;
using Hollywood.Configs;
using FenbeVex.Enums;
using FenbeVex.Game.Characters;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.Game.Clothes
{
    public class BuyGiftsCommand : Command
    {
        [Inject]
        private ITrackingUtilities track;
        [Inject]
        private IGameResourceModel resourceModel;
        [Inject]
        private IGameResourceCollection gameResourceCollection;
        [Inject]
        private Config config;
        [Inject]
        private IResourceUtils resourceUtils;
        [Inject]
        private ICharacterClothesModel clothesModel;


        private IEnumerable<ClothesConfig> clothesConfigs;

        private string UserID;
        private FriendCharacterClothesModel friendModel;
        public BuyGiftsCommand(IEnumerable<ClothesConfig> clothesConfigs, string UserID, FriendCharacterClothesModel friendModel)
        {
            this.clothesConfigs = clothesConfigs;
            this.UserID = UserID;
            this.friendModel = friendModel;
        }

        public override CommandResult Execute()
        {
            if (clothesModel.PendingGifts.Keys.Contains(UserID))
            {
                foreach (var clothesConfig in clothesConfigs)
                {
                    clothesModel.PendingGifts[UserID].Add(clothesConfig.name);
                    // Tracking uses each item's own negative cost; the actual charge is applied
                    // once, as totals, further down.
                    track.TrackPurchase("Clothes Gift", clothesConfig.name, clothesConfig.GetBuyTransaction(gameResourceCollection));
                }
            }
            else
            {
                var hashSet = new HashSet<string>();
               foreach (var clothesConfig in clothesConfigs)
               {
                   hashSet.Add(clothesConfig.name);
                   track.TrackPurchase("Clothes Gift", clothesConfig.name, clothesConfig.GetBuyTransaction(gameResourceCollection));
               }

                clothesModel.PendingGifts.Add(UserID, hashSet);
            }
            // This merges every pending gift for the user, including ones from earlier commands,
            // not just this batch.
            friendModel.BoughtItems.UnionWith(clothesModel.PendingGifts[UserID]);

            var totalPricing = clothesConfigs.GetTotalPrice();
            var TotalClothesStatus = clothesConfigs.GetTotalStatus();

            var transactions = new List<BaseGameTransaction>();

            // Costs go in as negative amounts, and a currency whose total is zero adds no
            // transaction. Example: soft prices of 100 and 50 give a single Cash change of -150.
            if (totalPricing.SoftCurrency > 0)
            {
                transactions.Add(GameResourceEnum.Cash.ToTransaction(gameResourceCollection, -totalPricing.SoftCurrency));
            }
            if (totalPricing.HardCurrency > 0)
            {
                transactions.Add(GameResourceEnum.Diamonds.ToTransaction(gameResourceCollection, -totalPricing.HardCurrency));
            }
            // The status bonus is added as a positive amount on the player image resource.
            if (TotalClothesStatus > 0)
            {
                var playerStatus = config.GameResources.GetGameResource(GameResourceEnum.PlayerImage);
                transactions.Add(playerStatus.ToTransaction(TotalClothesStatus));
            }

            var transactionBatch = new TransactionBatch();
            transactionBatch.transaction = transactions.ToArray();
            transactionBatch.type = TransactionBatchType.InGameWithoutDropItem;
            resourceUtils.ApplyTransactions(transactionBatch);

            return new CommandResult(true, true);
        }
    }
}
