/*
 * Turns level-up reward configs into game effects. It picks the rewards that belong to a level
 * range, then either applies their resource grants and location state changes or flattens them
 * into plain lists. The Give methods pass each reward to ApplyResourceTransations, which sends one
 * transaction batch per reward through IResourceUtils, and to ApplyLocationStateChanges, which
 * writes into the given LocationModel. GiveFullEnergy works on its own and refills energy with a
 * separate batch. The class holds no fields, so its methods share no state between calls.
 */
using System;
using System.Collections.Generic;
using FenbeVex.LocationSystem;
using FenbeVex.Utilities;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.UserResourceEngine.Configs;
using UnityEngine;

namespace FenbeVex.RewadsSystem
{
    public class RewardsSystemUtils
    {
        /// <summary>
        /// Collects rewards for the levelDiff levels that end at level, lowest first. For level 5
        /// and levelDiff 3, the loop looks up levels 3, 4 and 5 in turn. A levelDiff of 0 or below
        /// skips the loop and leaves the value unchanged, so the check after the loop sees the
        /// caller's value.
        /// </summary>
        public T[] GetLevelUpRewards<T>(T[] LevelUpRewards, int level, int levelDiff) where T : LevelUpReward
        {
            var levelUpRewards = new List<T>();
            while (levelDiff > 0)
            {
                levelDiff--;
                var currentRewards = LevelUpRewards.FindAll(x => x.level == level - levelDiff);
                levelUpRewards = levelUpRewards.Concat(currentRewards);
            }

            // Reached only when levelDiff was -1 on entry, where level - (-1) selects the rewards
            // for level + 1. Any other value of 0 or below returns an empty array.
            if (levelDiff == -1)
            {
                var currentRewards = LevelUpRewards.FindAll(x => x.level == level - levelDiff);
                levelUpRewards = levelUpRewards.Concat(currentRewards);
            }
            return levelUpRewards.ToArray();
        }

        /// <summary>
        /// Returns every reward whose level is at or below the given level, in array order. For
        /// level 3, rewards at levels 1, 3 and 5 yield the first two.
        /// </summary>
        public PlayerImageLevelUpReward[] GetPlayerImageLevelUpRewars(PlayerImageLevelUpReward[] LevelUpRewards, int level)
        {
            var levelUpRewards = new List<PlayerImageLevelUpReward>();
            foreach(var reward in LevelUpRewards)
            {
                if(level >= reward.level)
                {
                    levelUpRewards = levelUpRewards.Concat(reward);
                }
            }
            return levelUpRewards.ToArray();
        }

        /// <summary>
        /// Works through the rewards in array order, applying each reward's resource grants before
        /// its location state changes.
        /// </summary>
        public void GiveRelationshipLevelUpRewards(RelationshipLevelUpReward[] rewards, LocationModel locationModel, IResourceUtils resourceUtils)
        {
            foreach (var reward in rewards)
            {
                ApplyResourceTransations(reward.gameResourceRewards, resourceUtils);
                ApplyLocationStateChanges(locationModel, reward.locationStateChanges);
            }
        }

        /// <summary>
        /// Takes the same steps as the relationship version. XPLevelUpReward supplies both the
        /// resource array and the location change array.
        /// </summary>
        public void GiveXPLevelUpRewards(XPLevelUpReward[] rewards, LocationModel locationModel, IResourceUtils resourceUtils)
        {
            foreach (var reward in rewards)
            {
                ApplyResourceTransations(reward.gameResourceRewards, resourceUtils);
                ApplyLocationStateChanges(locationModel, reward.locationStateChanges);
            }
        }

        /// <summary>
        /// Each reward's gameResourceRewards goes to the private overload, so every reward becomes
        /// its own transaction batch.
        /// </summary>
        public void ApplyResourceTransations(LevelUpReward[] rewards, IResourceUtils resUtils)
        {
            foreach (var reward in rewards)
            {
                ApplyResourceTransations(reward.gameResourceRewards, resUtils);
            }
        }

        /// <summary>
        /// Applies only location state changes, so these rewards grant no resources here.
        /// </summary>
        public void GivePlayerImageLevelUpRewards(LocationModel locationModel, PlayerImageLevelUpReward[] rewards)
        {
            foreach (var reward in rewards)
            {
                ApplyLocationStateChanges(locationModel, reward.locationStateChanges);
            }
        }

        /// <summary>
        /// A null array is skipped and no batch is sent. A non-null array sends one batch even when
        /// no entry survives the filter. Entries without a resource are dropped, and each remaining
        /// entry becomes a transaction through its resource config's ToTransaction with minValue.
        /// </summary>
        private void ApplyResourceTransations(GameResourceTransaction[] gameResourceTransaction, IResourceUtils resourceUtils)
        {
            if (gameResourceTransaction != null)
            {
                var transactions = gameResourceTransaction
                    .FindAll(x => x.resource != null)
                    .Select(x => x.resource.ToTransaction(x.minValue)).ToArray();

                // Rewards are applied with InGameWithoutDropItem, whereas the energy refill below
                // uses InGame.
                resourceUtils.ApplyTransactions(new TransactionBatch
                {
                    transaction = transactions,
                    type = TransactionBatchType.InGameWithoutDropItem
                });
            }
        }

        /// <summary>
        /// Null arrays and entries without a config are skipped. Each remaining change passes its
        /// state, visibility state and message to the location model, in array order.
        /// </summary>
        public void ApplyLocationStateChanges(LocationModel locationModel, LocationStateChange[] locationStateChanges)
        {
            if (locationStateChanges != null)
            {
                foreach (var locationStateChange in locationStateChanges)
                {
                    if (locationStateChange.config != null)
                    {
                        locationModel.ChangeLocationState(locationStateChange.config, locationStateChange.state.state,
                            locationStateChange.state.visibilityState, locationStateChange.state.message);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the energy transaction, sized by GetRefillEnergy, but does not apply it.
        /// </summary>
        public GameResourceTransaction GetFullEnergyTransaction(IGameResourceCollection gameResources, IResourceUtils resourceUtils)
        {
            var gameResourceConfig = gameResources.GetGameResource(GameResourceType.Energy);
            var maxValue = resourceUtils.GetRefillEnergy();
            return new GameResourceTransaction(gameResourceConfig, maxValue);
        }

        public void GiveFullEnergy(IGameResourceCollection gameResources, IResourceUtils resourceUtils)
        {
            var gameResourceTransaction = new GameResourceTransaction[]
            {
                GetFullEnergyTransaction(gameResources, resourceUtils)
            };
            resourceUtils.ApplyTransactions(new TransactionBatch()
            {
                transaction = gameResourceTransaction,
                type = TransactionBatchType.InGame
            });
        }

        /// <summary>
        /// Flattens the location changes of all given XP rewards into one array and keeps only
        /// entries that have a state. Order follows the rewards, then each reward's own list.
        /// </summary>
        public LocationStateChange[] GetLocationStateChangesRewards(XPLevelUpReward[] xpLevelUpRewards, int levelupAmount, int userXpLevel)
        {
            var levelUpRewards = new List<LocationStateChange>();
            foreach(var reward in xpLevelUpRewards)
            {
                foreach(var rew in reward.locationStateChanges)
                {
                    if(rew.state != null)
                        levelUpRewards.Add(rew);
                }
            }
            return levelUpRewards.ToArray();
        }

        /// <summary>
        /// Flattens resource rewards into new GameResourceTransaction objects built from each
        /// entry's resource and minValue, skipping entries without a resource. Unlike the private
        /// apply path, this does not go through ToTransaction.
        /// </summary>
        public GameResourceTransaction[] GetResourceRewards(LevelUpReward[] xpLevelUpRewards, int levelupAmount, int userXpLevel)
        {
            var levelUpRewards = new List<GameResourceTransaction>();
            foreach (var reward in xpLevelUpRewards)
            {
                foreach(var rew in reward.gameResourceRewards)
                {
                    if(rew.resource != null)
                    {
                        var gameResources = new GameResourceTransaction(rew.resource, rew.minValue);
                        levelUpRewards.Add(gameResources);
                    }
                }
            }
            return levelUpRewards.ToArray();
        }
    }

    /// <summary>
    /// Marked Serializable so Unity serializes its fields. It adds location state changes on top of
    /// the base reward's level and resource grants.
    /// </summary>
    [Serializable]
    public class XPLevelUpReward : LevelUpReward
    {
        public LocationStateChange[] locationStateChanges;
    }
}
