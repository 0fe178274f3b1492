/*
 * Answers store queries: which special-offer purchases and paid episodes the player has not yet
 * seen, whether any clothes item is newly unlocked, and which configured purchase item a store
 * transaction refers to. Both "not yet seen" queries use one rule. An entry is unseen when the
 * checkpoint model has no checkpoint under its StateHash, or when that checkpoint's value is 0.
 * Results are CheckpointVO entries keyed by StateHash with value 1, which the same rule treats as
 * seen. Nothing is cached, so each property access recomputes from the injected config, checkpoint
 * model and clothes store model.
 */
using System;
using System.Collections.Generic;
using Hollywood.Configs;
using Hollywood.Models;
using FenbeVex.CheckpointSystem;
using FenbeVex.Configs;
using FenbeVex.Game.Clothes;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.Store;
using FenbeVex.Utilities;

namespace FenbeVex.Core.Store
{
    public class StoreUtils : Injectable, IUtility
    {
        [Inject] private ICheckpointModel checkpointModel;
        [Inject] private Config config;
        [Inject] private GlobalModel globalModel;
        [Inject] private IClothesStoreModel clothesStoreModel;

        /// <summary>
        /// Gets special offers that player has not seen yet.
        /// </summary>
        public IList<CheckpointVO> NotYetSeenSpecialOffers
        {
            // Offers come from config.PurchasesItems filtered by IsSpecialOfferActive, which reads
            // only the Android flag. StateHash mixes in purchaseId, currency type, price and the
            // iOS expiration timestamp, so changing any of these gives an item a new hash, and an
            // offer already seen shows up as unseen again.
            get
            {
                // filter purchases by active special offers:
                var allItemsWithOffers = config.PurchasesItems.FindAll(x => x.IsSpecialOfferActive());

                // filter purchases that player didn't saw yet:
                var specialOffers = allItemsWithOffers.FindAll(x =>
                {
                    var stateHash = x.StateHash;
                    CheckpointVO checkpointVO;
                    // The short-circuit means checkpointVO.value is read only when Get found an
                    // entry, so a missing checkpoint and a stored value of 0 both count as unseen.
                    return !checkpointModel.Get(stateHash, out checkpointVO) || checkpointVO.value == 0;
                });

                // Each unseen item becomes a new CheckpointVO with value 1. For example, two
                // unseen offers give a two-element array, and no active offers give an empty array
                // rather than null.
                var specialOfferCheckpoints =
                    from x in specialOffers
                    select new CheckpointVO(x.StateHash, 1);

                return specialOfferCheckpoints.ToArray();
            }
        }

        public bool IsNotYetSeenClothesOffers
        {
            get
            {
                // Returns on the first item with NewUnlockedItem set; an empty AllItems yields
                // false.
                foreach (var item in clothesStoreModel.AllItems)
                {
                    if (item.NewUnlockedItem)
                        return true;
                }

                return false;
            }
        }

        public IList<CheckpointVO> NotYetSeenEpisodes
        {
            get
            {
                var allEpisodes = new List<EpisodeConfig>();
                
                var seasons = config.Seasons; 
                    // Flattens all seasons' episodes in season-then-episode order, which the
                    // result keeps; seasons with empty lists add nothing.
                    seasons.ForEach(s => s.episodes.ForEach(e => { allEpisodes.Add(e); }));

                    //filter episodes that need to be purchased
                    var paidEpisodes = allEpisodes.FindAll(x => x.needsToBePurchased);

                    //filter episodes that player didn't see yet
                    var specialOffers = paidEpisodes.FindAll(x =>
                    {
                        var stateHash = x.StateHash;
                        CheckpointVO checkpointVO;
                        return !checkpointModel.Get(stateHash, out checkpointVO) || checkpointVO.value == 0;
                    });
                    
                    var specialOfferCheckpoints =
                        from x in specialOffers
                        select new CheckpointVO(x.StateHash, 1);
                    
                    return specialOfferCheckpoints.ToArray();
            }
        }

        /// <summary>
        /// A null transaction or a null array throws a plain Exception before any lookup, while a
        /// transaction that matches no item returns null.
        /// </summary>
        public PurchaseItem GetPurchaseItem(StoreTransaction transaction, PurchaseItem[] purchaseItems)
        {
            if (transaction == null)
            {
                throw new Exception("You can not get Purchase item from null transaction");
            }

            if (purchaseItems == null)
            {
                throw new Exception("PurchaseItems are null");
            }

            PurchaseItem purchaseItem;
            // iOS and Editor purchases are matched by App Store id; every other platform by
            // Google Play id. Returns null when no item matches.
            if (transaction.paymentPlatform == PaymentPlatform.iOS || transaction.paymentPlatform == PaymentPlatform.Editor)
            {
                purchaseItem = purchaseItems.Find(x => x.appStoreItemId == transaction.productIdentifier);
            }
            else
            {
                purchaseItem = purchaseItems.Find(x => x.googlePlayItemId == transaction.productIdentifier);
            }

            return purchaseItem;
        }
    }
}
