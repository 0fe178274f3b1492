/*
 * Keeps the player's game resources in step with the transactions applied to them, and supplies
 * the values, checks and view data that other systems read. Energy is not stored as a number: it
 * is derived from the timestamp `userDataModel.lastEmptyEnergyAt` plus a bonus resource that holds
 * energy above the cap. Every other resource lives in `resModel`. Experience and relationship
 * points also raise or lower their level resources. Transaction batches go through
 * `ApplyTransactionsWithPosition`, which applies each one through a per-type delegate table or a
 * dedicated applier, then dispatches resource events and a model-changed notice. Pending drop
 * items and pending transactions are subtracted from reads unless the caller asks for the raw
 * value. `Init` must run before any of this, because it creates the delegate table, the appliers
 * and both pending collections.
 */
using Assets.FenbeVex.Game.GameResourceSystem.Utils.GameTransactionAppliers;
using FenbeVex.Common.Exceptions;
using FenbeVex.Configs;
using FenbeVex.Enums;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.Characters;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.Game.PlayerImageSystem.Models;
using FenbeVex.Game.QuestSystem.Utilities;
using FenbeVex.GameResourceSystem;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.IoC.MCVS;
using FenbeVex.LocationSystem;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.RewadsSystem;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Events;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserSystem;
using FenbeVex.Utilities;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FenbeVex.UserResourceEngine.Utils
{
    /// <summary>
    /// Serves as the resource utility behind `IResourceUtils`. Its dependencies come from
    /// `[Inject]` fields, and the working state that `Init` builds is shared by all of the methods
    /// below.
    /// </summary>
    public class ResourceUtils : Injectable, IUtility, IResourceUtils
    {
        #region Injects
        [Inject]
        private ITrackingUtilities trackingUtilities;
        [Inject]
        private ITrackingUtilities track;
        [Inject]
        private IGameResourceModel resModel;
        [Inject]
        private CharactersModel charactersModel;
        [Inject]
        private UserDataModel userDataModel;
        [Inject]
        private LocationModel locationModel;
        [Inject]
        private RewardsSystemUtils rewardUtils;
        [Inject] private PlayerImageModel playerImage;
        [Inject] private GameConfig gameConfig;
        [Inject] private IGameResourceCollection resourceConfigs;
        [Inject] private ICharacterCollectionConfig characters;
        [Inject] private ILogger logger;
        [Inject] private ITimeProvider timeProvider;

        [Inject] private GlobalViewModel globalViewModel;
        #endregion

        #region Ids
        /// <summary>
        /// Resource id of the bonus energy entry in `resModel`. It stores energy above the
        /// timer-based maximum, read through `GetBonusEnergy` and changed by `UpdateBonusEnergy`.
        /// </summary>
        private int bonusEnergyId = 29;

        /// <summary>
        /// `GetValue` checks for this id and returns the computed timer-plus-bonus energy in place
        /// of a stored model amount.
        /// </summary>
        private int energyId = 1;
        /// <summary>
        /// Id of the experience points resource. `CheckForExperienceLevelup` rewrites it when a
        /// level is gained and adds to it otherwise.
        /// </summary>
        private int experienceId = 4;
        /// <summary>
        /// Id of the experience level resource. It indexes the `gameConfig.maxEnergy` table and is
        /// compared against the experience level cap.
        /// </summary>
        private int experienceLevelId = 8;
        #endregion

        /// <summary>
        /// Maps each resource type to the add method that applies it and returns any follow-up
        /// transactions, such as a level change. `Init` fills it, and
        /// `ApplyGameResourceTransaction` looks it up.
        /// </summary>
        private IDictionary<GameResourceType, Func<GameResourceConfig, int, BaseGameTransaction[]>> gameResourceTypeToUtils;
        private LocationTransactionApplier locationTransactionApplier;

        private EnergyRefillTransactionApplier energyRefillApplier;

        private FurnitureTransactionApplier furnitureTransactionApplier = new FurnitureTransactionApplier();
        /// <summary>
        /// Drop items waiting to be collected, keyed by resource config id. Their amounts count as
        /// pending and are subtracted from `GetValue` reads. Lists can stay in the dictionary after
        /// they are emptied.
        /// </summary>
        protected Dictionary<int, List<IRewardDropItemView>> pendingDropItems;
        /// <summary>
        /// Resource amounts recorded as pending. `GetPendingValue` subtracts each amount from the
        /// pending total for that resource.
        /// </summary>
        protected List<GameResource> pendingTransactions;

        public ResourceUtils() { }

        public void SetClueValue(GameResourceConfig config, int value)
        {
            // Setting clue values directly always throws; clues only change through
            // `AddClueValue`.
            throw new NotSupportedException("don't use this method");
        }

        public BaseGameTransaction[] AddClueValue(GameResourceConfig config, int value)
        {
            // Clues are plain model additions with no level logic, so no follow-up transactions
            // are returned.
            resModel.AddValue(config.id, value);
            return new BaseGameTransaction[0];
        }

        #region Energy
        #region External Interface
        public string ToEnergyInfoString()
        {
            // Debug summary of every part that makes up energy. Calling it can repair a bad
            // timestamp as a side effect, through `GetEnergyFromLastEmptyEnergyAt`.
            return string.Format("GetEnergy: {0}, GetEnergyFromLastEmptyEnergyAt: {1}, GetBonusEnergy: {2}, GetPendingValue: {3}, GetMaxEnergy: {4}, GetNextEnergyIn: {5}",
                GetEnergy(), GetEnergyFromLastEmptyEnergyAt(), GetBonusEnergy(), GetPendingValue(energyId), GetMaxEnergy(), GetNextEnergyIn());
        }

        public void SetEnergyValue(int value)
        {
            SetEnergyValue(value, userDataModel);
        }

        /// <summary>
        /// Expresses an absolute energy value as a timestamp plus bonus. For example, with a max of
        /// 10, an interval of 300 and a value of 12, the bonus becomes 2 and `lastEmptyEnergyAt`
        /// becomes `now - 3000`, so the timer reads exactly full.
        /// </summary>
        public void SetEnergyValue(int value, UserDataModel userDataModel)
        {
            if (value >= 0)
            {
                int maxEnergy = GetMaxEnergy();
                int now = timeProvider.Timestamp;

                int energyInterval = gameConfig.energyInterval;
                // Only the part above the maximum goes into the bonus resource, which replaces
                // whatever bonus was stored before.
                int bonusEnergy = value > maxEnergy ? value - maxEnergy : 0;

                int energyUpToMax = value - bonusEnergy;
                // Moving the empty point back by one interval per energy unit makes
                // `GetEnergyFromLastEmptyEnergyAt` read `energyUpToMax` right away.
                userDataModel.lastEmptyEnergyAt = now - energyUpToMax * energyInterval;
                resModel.SetValue(bonusEnergyId, bonusEnergy);
            }
            else
            {
                throw new System.Exception("cannot set energy to negative value of: " + value);
            }
        }

        /// <summary>
        /// Delegate form used by the type table. It applies the energy change and returns no
        /// follow-up transactions.
        /// </summary>
        public BaseGameTransaction[] AddEnergyValue(GameResourceConfig config, int value)
        {
            AddEnergyValue(value);
            return new BaseGameTransaction[0];
        }

        /// <summary>
        /// Positive amounts fill the timer first, and whatever overflows the maximum goes to bonus.
        /// Negative amounts are spent one unit at a time, bonus before timer energy. A zero amount
        /// takes the loop path and does nothing.
        /// </summary>
        public void AddEnergyValue(int value)
        {
            if (value > 0)
            {
                // `UpdateEnergyFromLastEmptyEnergyAt` returns the overflow; for example, with max
                // 10, current 8 and +5, it returns 3.
                int bonusEnergyPoints = UpdateEnergyFromLastEmptyEnergyAt(value);
                UpdateBonusEnergy(bonusEnergyPoints);
            }
            else
            {
                //ok, if considering only one case, it's a bad solution (it causes iterations with no points left)
                for (int i = Math.Abs(value); i > 0; i--)
                {
                    int bonusEnergyPoints = GetBonusEnergy();
                    if (bonusEnergyPoints > 0)
                    {
                        UpdateBonusEnergy(-1);
                    }
                    else
                    {
                        // Each unit taken from the timer moves `lastEmptyEnergyAt` one interval
                        // later. The call throws if timer energy would drop below zero.
                        UpdateEnergyFromLastEmptyEnergyAt(-1);
                    }
                }
            }
        }

        public int GetMaxEnergy()
        {
            return GetMaxEnergy(gameConfig, timeProvider, userDataModel);
        }

        /// <summary>
        /// The maximum depends on the experience level, which is read with pending amounts
        /// subtracted. Levels past the end of the table use its last entry. The method returns 0
        /// when no resource model is set, and throws when the table is empty.
        /// </summary>
        public int GetMaxEnergy(GameConfig gameConfig, ITimeProvider timeProvider, UserDataModel userDataModel)
        {
            int maxEnergy = 0;
            if (resModel != null)
            {
                // Uses the parameterised `GetValue` so that the caller's config, time provider and
                // user data are used consistently.
                int energyLevel = GetValue(gameConfig, timeProvider, userDataModel, experienceLevelId);
                if (gameConfig.maxEnergy.Length > 0)
                {
                    if (energyLevel < gameConfig.maxEnergy.Length)
                    {
                        maxEnergy = gameConfig.maxEnergy[energyLevel];
                    }
                    else
                    {
                        maxEnergy = gameConfig.maxEnergy.Last();
                    }
                }
                else
                {
                    throw new System.Exception("Max energy table must be filled");
                }
            }
            return maxEnergy;
        }

        /// <summary>
        /// Seconds until the next timer energy unit, in the range 1 to `energyInterval`, or 0 when
        /// full. For example, with an interval of 300 and 700 seconds left until full, the loop
        /// reduces 700 to 400 and then to 100. With 600 left it stops at 300, because 300 − 300 is
        /// not greater than 0.
        /// </summary>
        public int GetNextEnergyIn()
        {
            if (gameConfig != null)
            {
                int energyInterval = gameConfig.energyInterval;
                int now = timeProvider.Timestamp;
                // `fillAt` is the moment the timer reaches the current maximum. The maximum is
                // recomputed here, so a level change moves it.
                int fillAt = userDataModel.lastEmptyEnergyAt + (GetMaxEnergy() * energyInterval);
                int nextIn = fillAt - now;
                if (nextIn > 0)
                {
                    while (nextIn - energyInterval > 0)
                    {
                        nextIn -= energyInterval;
                    }
                }
                return nextIn <= 0 ? 0 : nextIn;
            }
            return 0;
        }

        public int GetEnergy()
        {
            return GetEnergy(gameConfig, timeProvider, userDataModel);
        }

        /// <summary>
        /// Total usable energy: timer energy plus bonus energy, minus any pending energy. The bonus
        /// read goes through `GetValue`, which already subtracts pending amounts for the bonus id.
        /// </summary>
        private int GetEnergy(GameConfig gameConfig, ITimeProvider timeProvider, UserDataModel userDataModel)
        {
            var energy = GetEnergyFromLastEmptyEnergyAt(gameConfig, timeProvider, userDataModel);
            energy += GetBonusEnergy(gameConfig, timeProvider, userDataModel);
            energy -= GetPendingValue(energyId);
            return energy;
        }

        public int GetEnergyFromLastEmptyEnergyAt()
        {
            return GetEnergyFromLastEmptyEnergyAt(gameConfig, timeProvider, userDataModel);
        }

        /// <summary>
        /// Derives timer energy from the elapsed time since `lastEmptyEnergyAt`, clamped to the
        /// current maximum. It can write to `userDataModel` and the bonus resource, so a read may
        /// change state.
        /// </summary>
        public int GetEnergyFromLastEmptyEnergyAt(GameConfig gameConfig, ITimeProvider timeProvider, UserDataModel userDataModel)
        {
            float energy = 0;

            if (gameConfig != null)
            {
                int interval = gameConfig.energyInterval;
                if (interval > 0)
                {
                    int maxEnergy = GetMaxEnergy(gameConfig, timeProvider, userDataModel);
                    var now = timeProvider.Timestamp;
                    // A timestamp of 0 is treated as never set, and the player starts with full
                    // timer energy.
                    if (userDataModel.lastEmptyEnergyAt == 0)
                    {
                        userDataModel.lastEmptyEnergyAt = now - (maxEnergy * interval);
                    }
                    // All operands are ints, so this is integer division: with an interval of 300
                    // and 1500 seconds elapsed, energy is 5, and 1599 seconds still give 5.
                    energy = ((now - userDataModel.lastEmptyEnergyAt) / interval);
                    if (energy > maxEnergy)
                    {
                        energy = maxEnergy;
                    }
                    else if (energy < 0)
                    {
                        var originalValue = energy;
                        userDataModel.lastEmptyEnergyAt = now;
                        energy = ((now - userDataModel.lastEmptyEnergyAt) / interval);

                        // This loop uses the parameterless `GetBonusEnergy`, so it reads the
                        // injected fields rather than the method's parameters.
                        while (GetBonusEnergy() > 0 && energy < maxEnergy)
                        {
                            UpdateBonusEnergy(-1);
                            userDataModel.lastEmptyEnergyAt -= interval;
                            energy = ((now - userDataModel.lastEmptyEnergyAt) / interval);
                        }

                        // The warning shows the negative value found and the energy after the
                        // repair.
                        var logText = string.Format("repaired negative energy from {0} to {1}", originalValue, energy);
                        logger.LogWarning(GetType().Name, logText);
                    }
                    energy = (int) energy;
                }
            }
            return (int) energy;
        }

        public int GetBonusEnergy()
        {
            return GetBonusEnergy(gameConfig, timeProvider, userDataModel);
        }

        /// <summary>
        /// The bonus is an ordinary stored resource read through `GetValue`, so pending bonus
        /// amounts are subtracted. The method returns 0 when no resource model is set.
        /// </summary>
        private int GetBonusEnergy(GameConfig gameConfig, ITimeProvider timeProvider, UserDataModel userDataModel)
        {
            if (resModel != null)
            {
                return GetValue(gameConfig, timeProvider, userDataModel, bonusEnergyId);
            }
            return 0;
        }

        /// <summary>
        /// Amount needed to reach the maximum from the current total. It returns 0 when the bonus
        /// or the timer already gives at least the maximum. `EnergyRefillTransactionApplier` is
        /// given this method in `Init`.
        /// </summary>
        public int GetRefillEnergy()
        {
            int energy = GetEnergy();
            int maxEnergy = GetMaxEnergy();
            if (energy < maxEnergy)
            {
                return maxEnergy - energy;
            }
            return 0;
        }

        /// <summary>
        /// Adds `points` to timer energy by shifting `lastEmptyEnergyAt`, and returns the amount
        /// that would exceed the maximum so the caller can store it as bonus. A value of zero
        /// points does nothing and returns 0.
        /// </summary>
        private int UpdateEnergyFromLastEmptyEnergyAt(int points)
        {
            int extraEnergy = 0;
            if (points != 0)
            {
                int maxEnergy = GetMaxEnergy();
                int energyInterval = gameConfig.energyInterval;
                int now = timeProvider.Timestamp;
                int energy = GetEnergyFromLastEmptyEnergyAt();
                // Energy can read as capped while the timestamp lies far in the past. Resetting
                // the timestamp to exactly full first means that a later subtraction works from
                // the maximum and not from a larger stale value.
                if (energy >= maxEnergy)
                {
                    energy = maxEnergy;
                    userDataModel.lastEmptyEnergyAt = now - maxEnergy * energyInterval;
                }

                energy += points;

                if (energy < 0)
                {
                    // Throws rather than storing negative timer energy; `AddEnergyValue` only
                    // calls this with −1 once the bonus is exhausted.
                    throw new System.Exception("An error occurred, energy cannot be negative, energy is: " + energy);
                }
                else if (energy >= maxEnergy)
                {
                    extraEnergy = energy - maxEnergy;
                    userDataModel.lastEmptyEnergyAt = now - maxEnergy * energyInterval;
                }
                else
                {
                    // Positive points move the empty point earlier and negative points move it
                    // later, by one interval per unit.
                    userDataModel.lastEmptyEnergyAt -= points * energyInterval;
                }
            }
            return extraEnergy;
        }

        private void UpdateBonusEnergy(int points)
        {
            resModel.AddValue(bonusEnergyId, points);
        }

        /// <summary>
        /// Empties both parts of energy: the bonus becomes 0, and the timer restarts from now.
        /// </summary>
        private void UseAllEnergy()
        {
            resModel.SetValue(bonusEnergyId, 0);
            userDataModel.lastEmptyEnergyAt = timeProvider.Timestamp;
        }
        #endregion
        #endregion

        #region Experience
        public void SetExperienceValue(GameResourceConfig config, int value)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Applies experience points. When levels are gained, it records the count, reruns quest
        /// triggers, tracks the new level, and returns one transaction that adds the gained levels
        /// to the level resource. Any other resource type, or no level gain, returns an empty
        /// array.
        /// </summary>
        public BaseGameTransaction[] AddExperienceValue(GameResourceConfig gameResConfig, int value)
        {
            if (gameResConfig.type == GameResourceType.ExperiencePoints)
            {
                int levelsLeveledUp = CheckForExperienceLevelup(value);
                if (levelsLeveledUp > 0)
                {
                    resModel.XpLeveledUpAmount = levelsLeveledUp;
                    this.Resolve<IQuestUtilities>().CheckAndRunEventTriggers();
                    this.Resolve<IQuestUtilities>().UpdateNewFeatureQuest();
                    trackingUtilities.Levelup(GetValue(experienceLevelId));
                    // The returned level transaction is added to the applied batch by
                    // `ApplyTransactionsWithPosition`. It is not applied again, because only the
                    // original batch entries go through the type table.
                    return new GameResourceTransaction[] {new GameResourceTransaction(resourceConfigs.GetGameResource(experienceLevelId), levelsLeveledUp)};
                }
            }
            return new BaseGameTransaction[0];
        }

        /// <summary>
        /// Returns the number of levels gained. At or above the level cap, the points are dropped
        /// entirely and nothing is stored.
        /// </summary>
        private int CheckForExperienceLevelup(int pointsToGive)
        {
            int levelsLeveledUp = 0;
            int currentXP = resModel.GetCurrentValue(experienceId);
            int currentLvl = GetValue(experienceLevelId);
            // The current level is read with pending values subtracted, but the current experience
            // is read raw from the model.
            if (currentLvl < GameConfigHelper.GetExperienceLevelCap(gameConfig))
            {
                var pointsAfter = currentXP + pointsToGive;
                // The helper turns the combined points into a level and the points left over
                // within it. On a level change, both values are written as absolute values.
                var levelInfo = GetExperienceLevelInfo(pointsAfter, currentLvl);
                var newLevel = levelInfo.level;
                var newPoints = levelInfo.points;

                if (newLevel != currentLvl)
                {
                    resModel.SetValue(experienceLevelId, newLevel);
                    resModel.SetValue(experienceId, newPoints);
                    // More than one level can be gained in a single call, for example 2 if the
                    // helper moves the level from 3 to 5.
                    levelsLeveledUp = newLevel - currentLvl;
                }
                else
                {
                    resModel.AddValue(experienceId, pointsToGive);
                }
            }
            return levelsLeveledUp;
        }

        public int GetExperienceForNextLevel(int level)
        {
            return GameConfigHelper.GetExperienceForLevel(gameConfig, level);
        }
        #endregion

        #region  Relationship Points
        public int GetRelationshipPointsForLevel(CharacterConfig character, int level)
        {
            return GameConfigHelper.GetRelationshipPointsForLevel(gameConfig, character, level);
        }

        public LevelAndPoints GetExperienceLevelInfo(int points, int level)
        {
            return GameConfigHelper.GetExperienceLevel(gameConfig, points, level);
        }
        #endregion

        #region  Generic Points

        /// <summary>
        /// Writes the value directly, with no cap or level logic.
        /// </summary>
        public void SetGenericValue(GameResourceConfig config, int value)
        {
            resModel.SetValue(config.id, value);
        }

        public BaseGameTransaction[] AddGenericValue(GameResourceConfig config, int value)
        {
            resModel.AddValue(config.id, value);
            return new BaseGameTransaction[0];
        }
        #endregion

        #region PendingTransactions

        /// <summary>
        /// Net pending amount for one resource: the amounts of all waiting drop items minus every
        /// pending transaction amount for that id. For example, a 10-unit drop and a pending entry
        /// of 5 give 5, which `GetValue` then subtracts. Before `Init`, when `pendingDropItems` is
        /// null, the result is 0.
        /// </summary>
        public int GetPendingValue(int gameResourceId)
        {
            int value = 0;

            if (pendingDropItems != null)
            {
                List<IRewardDropItemView> pendingDrop;
                if (pendingDropItems.TryGetValue(gameResourceId, out pendingDrop))
                {
                    pendingDrop.ForEach(x => { value += x.amount; });
                }

                pendingTransactions.ForEach(x =>
                {
                    if (x.resource.id == gameResourceId)
                    {
                        value -= x.amount;
                    }
                });
            }

            return value;
        }

        /// <summary>
        /// Registers a drop item under its config id and subscribes to its reward event so that
        /// `OnAddReward` removes it later. This requires `Init` to have created the dictionary.
        /// </summary>
        public void AddDropItem(IRewardDropItemView item)
        {
            item.OnAddReward += OnAddReward;
            List<IRewardDropItemView> materials;
            if (!pendingDropItems.TryGetValue(item.config.id, out materials))
            {
                materials = new List<IRewardDropItemView>();
                pendingDropItems.Add(item.config.id, materials);
            }
            materials.Add(item);
        }

        /// <summary>
        /// Collects the waiting drop items, optionally skipping clues and optionally limited to one
        /// resource type.
        /// </summary>
        public void CollectPendingDropItems(bool withClues, GameResourceType gameResourceType = GameResourceType.Any)
        {
            // The items are copied into a separate list before `Collect` is called. If
            // `OnAddReward` removes items from the dictionary's lists during collection, the
            // enumeration is not affected.
            var dropItems = new List<IRewardDropItemView>();

            pendingDropItems.ForEach(x =>
            {
                x.Value.ForEach(
                    y =>
                    {
                        if (withClues)
                        {
                            dropItems.Add(y);
                        }
                        else if (y.config.type != GameResourceType.Clue)
                        {
                            dropItems.Add(y);
                        }
                    }
                );
            });

            if (gameResourceType != GameResourceType.Any)
            {
                dropItems = dropItems.FindAll(x => { return x.config.type == gameResourceType; });
            }

            foreach (var dropItem in dropItems)
            {
                dropItem.Collect();
            }
        }

        /// <summary>
        /// Runs once per collected item. It unsubscribes, removes the item from pending so its
        /// amount stops being subtracted, and refreshes views with the item's amount. When no drop
        /// items remain, it fires the all-drops-removed event.
        /// </summary>
        private void OnAddReward(IRewardDropItemView item)
        {
            item.OnAddReward -= OnAddReward;
            List<IRewardDropItemView> items;
            if (pendingDropItems.TryGetValue(item.config.id, out items))
            {
                items.Remove(item);
            }

            new GameResourceEvent
            {
                config = item.config,
                value = item.amount,
                type = GameResourceEvent.GameResourceEventType.UpdateView,
            }.Dispatch();

            // The local variable resolves `GlobalViewModel` again and hides the injected field of
            // the same name.
            GlobalViewModel globalViewModel = this.Resolve<GlobalViewModel>();
            if (!HadPendingDropItems)
            {
                globalViewModel.DispatchOnAllDropsRemoved();
            }
        }

        /// <summary>
        /// Returns true as soon as any pending drop item of type `Clue` is found, and false when
        /// none is.
        /// </summary>
        public bool HasPendingClueOrDiscoveryItem()
        {
            foreach (KeyValuePair<int, List<IRewardDropItemView>> keyValuePair in pendingDropItems)
            {
                bool containsPendingClues = keyValuePair.Value.Contains(y => y.config.type == GameResourceType.Clue);

                if (containsPendingClues)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Empties the pending list in place when it exists, so references other callers hold see
        /// the reset. It creates the list when it is null.
        /// </summary>
        public void ResetPendingTransactions()
        {
            if (pendingTransactions == null)
            {
                pendingTransactions = new List<GameResource>();
            }
            else
            {
                pendingTransactions.Clear();
            }
        }

        /// <summary>
        /// Records a non-zero pending amount and announces it as an in-game change marked pending.
        /// A positive amount can therefore show a drop item. A null resource or a zero amount is
        /// ignored.
        /// </summary>
        public void AddPendingTransaction(GameResourceConfig resource, int amount)
        {
            if (resource != null && amount != 0)
            {
                pendingTransactions.Add(new GameResource
                {
                    resource = resource,
                    amount = amount,
                });

                HandlerGameResourceChanged(resource, amount, TransactionBatchType.InGame, true);
            }
        }

        public void AddPendingTransaction(IList<GameResourceTransaction> resources)
        {
            if (resources != null)
            {
                foreach (var resource in resources)
                {
                    // Each transaction contributes its `minValue` as the pending amount.
                    AddPendingTransaction(resource.resource, resource.minValue);
                }
            }
        }

        /// <summary>
        /// Cancels earlier pending amounts by adding negated entries rather than deleting them. A
        /// +5 entry followed by a removal of 5 nets to 0 in `GetPendingValue`. Null entries and
        /// zero amounts are skipped.
        /// </summary>
        public void RemovePendingTransaction(IList<GameResourceTransaction> resources)
        {
            if (resources != null)
            {
                foreach (var res in resources)
                {
                    var negative = res != null ? -res.minValue : 0;
                    if (res != null && res.resource != null && negative != 0)
                    {
                        pendingTransactions.Add(new GameResource
                        {
                            resource = res.resource,
                            amount = negative,
                        });

                        new GameResourceEvent
                        {
                            config = res.resource,
                            value = negative,
                            type = GameResourceEvent.GameResourceEventType.UpdateView,
                        }.Dispatch();
                    }
                }
            }
        }

        /// <summary>
        /// Sends a resource event for a change. `ShowDropItem` is sent only for a positive in-game
        /// change of a resource that allows drop items, while skip mode is off. Every other case
        /// sends `UpdateView`.
        /// </summary>
        public void HandlerGameResourceChanged(GameResourceConfig resource, int amount, TransactionBatchType batchType, bool pending)
        {
            GameResourceEvent evt = new GameResourceEvent
            {
                config = resource,
                value = amount,
                pending = pending,
            };

            if (amount > 0 && batchType == TransactionBatchType.InGame)
            {
                if (resource.CanShowDropItem() && !globalViewModel.SkipModeEnabled)
                {
                    evt.type = GameResourceEvent.GameResourceEventType.ShowDropItem;
                    evt.Dispatch();
                }
                else
                {
                    evt.type = GameResourceEvent.GameResourceEventType.UpdateView;
                    evt.Dispatch();
                }
            }
            else
            {
                evt.type = GameResourceEvent.GameResourceEventType.UpdateView;
                evt.Dispatch();
            }
        }

        /// <summary>
        /// Only relationship points and experience points have caps. Each is capped once its level
        /// resource reaches the configured level cap. Every other type returns false.
        /// </summary>
        public bool IsCapReached(GameResourceConfig resource)
        {
            if (resource.type == GameResourceType.RelationshipPoints)
            {
                var character = characters.GetCharacterByRelationshipResource(resource);
                var currentRelationshipLevel = GetValue(character.relationShipLevel.id);
                return currentRelationshipLevel >= GameConfigHelper.GetRelationshipLevelCap(gameConfig, character);
            }
            else if (resource.type == GameResourceType.ExperiencePoints)
            {
                var experienceLevel = GetValue(GameResourceEnum.ExperienceLevel);
                return experienceLevel >= GameConfigHelper.GetExperienceLevelCap(gameConfig);
            }

            return false;
        }

        /// <summary>
        /// Hands the current list to the caller and starts a new one, so the caller owns the
        /// returned entries and later additions do not reach them.
        /// </summary>
        public IList<GameResource> GetAndResetPendingTransactions()
        {
            var gameResources = pendingTransactions;
            pendingTransactions = new List<GameResource>();

            return gameResources;
        }

        /// <summary>
        /// Counts the items across all lists, because `OnAddReward` empties lists without removing
        /// their keys. A dictionary holding only empty lists therefore reports false.
        /// </summary>
        public bool HadPendingDropItems
        {
            get
            {
                int count = 0;
                foreach (KeyValuePair<int, List<IRewardDropItemView>> keyValuePair in pendingDropItems)
                {
                    count += keyValuePair.Value.Count;
                }
                return count > 0;
            }
        }
        #endregion
        #region relationship points
        public void SetRelationshipValue(GameResourceConfig config, int value)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Applies relationship points for the character that owns this resource. A gain may raise
        /// the level, and a loss that goes below zero points lowers it. When the level changes, it
        /// records the change, tracks it and returns a transaction for the level difference.
        /// Otherwise it returns an empty array.
        /// </summary>
        public BaseGameTransaction[] AddRelationshipValue(GameResourceConfig config, int value)
        {
            if (config.type == GameResourceType.RelationshipPoints)
            {
                CharacterConfig character = characters.GetCharacterByRelationshipResource(config);
                if (character)
                {
                    int currentPoints = resModel.GetCurrentValue(character.relationShipPoints.id);
                    int currentLevel = resModel.GetCurrentValue(character.relationShipLevel.id);

                    int newLevel = 0;
                    int levelDiff = 0;
                    //increasing
                    if (value > 0)
                    {
                        // Gains at or above the relationship level cap are dropped, and
                        // `levelDiff` stays 0, so the method returns an empty array.
                        if (currentLevel < GameConfigHelper.GetRelationshipLevelCap(gameConfig, character))
                        {
                            var pointsAfter = currentPoints + value;
                            int newPoints;
                            CalculateLevelUp(character, pointsAfter, out newPoints, out newLevel, out levelDiff);
                            if (levelDiff > 0)
                            {
                                LevelUp(character, newLevel, newPoints);
                            }
                            else
                            {
                                resModel.AddValue(character.relationShipPoints.id, value);
                            }
                        }
                    }
                    else
                    {
                        // When the remaining points do not go below zero, the level stays the same
                        // and the loss is added as is.
                        if (currentPoints - Math.Abs(value) >= 0)
                        {
                            resModel.AddValue(character.relationShipPoints.id, value);
                        }
                        else
                        {
                            int newPoints2;
                            CalculateLevelDown(character, currentLevel, currentPoints, value, out newLevel, out newPoints2, out levelDiff);
                            resModel.SetValue(character.relationShipLevel.id, newLevel);
                            resModel.SetValue(character.relationShipPoints.id, newPoints2);
                        }
                    }

                    if (levelDiff != 0)
                    {
                        resModel.RelationshipLeveledUpCharacterId = character.id;
                        resModel.RelationshipLeveledUpAmount = levelDiff;
                        // The level-up flag is set only for a real rise to a level above 0, and
                        // only for characters marked `IsNewRomanceCharacter`.
                        if (newLevel > 0 && levelDiff > 0 && character.IsNewRomanceCharacter)
                        {
                            charactersModel.SetIsLevelUpHappened(character.id, true);
                        }
                        resModel.NewRelationshipLevel = newLevel;
                        trackingUtilities.RelationshipLevelup(character.characterName, newLevel);
                        return new GameResourceTransaction[] {new GameResourceTransaction(character.relationShipLevel, levelDiff)};
                    }
                }
            }
            return new BaseGameTransaction[0];
        }

        private void LevelUp(CharacterConfig character, int newLevel, int newPoints)
        {
            resModel.SetValue(character.relationShipLevel.id, newLevel);
            resModel.SetValue(character.relationShipPoints.id, newPoints);
        }

        /// <summary>
        /// Reads the current level from `GetValue`, so pending amounts are subtracted. The helper
        /// maps the point total to a level and the leftover points, and `levelDiff` is positive
        /// when levels are gained.
        /// </summary>
        public void CalculateLevelUp(CharacterConfig character, int pointsAfter, out int newPoints, out int newLevel, out int levelDiff)
        {
            var currentLevel = GetValue(character.relationShipLevel.id);
            var levelInfo = GameConfigHelper.GetRelationshipLevel(gameConfig, character, pointsAfter, currentLevel);
            newLevel = levelInfo.level;
            newPoints = levelInfo.points;
            levelDiff = newLevel - currentLevel;
        }

        /// <summary>
        /// Converts a loss that crosses a level boundary into a cumulative sum. The points needed
        /// for the previous level are added to the current points plus the negative change. For
        /// example, 100 + 20 − 50 = 70, and the helper maps that sum to a level and its remaining
        /// points.
        /// </summary>
        private void CalculateLevelDown(CharacterConfig character, int currentLevel, int currentPoints, int value, out int newLevel, out int newPoints, out int levelDiff)
        {
            int neededPointsForPreviousLevel = GameConfigHelper.GetRelationshipPointsForLevel(gameConfig, character, (currentLevel - 1));
            int pointsAfter = neededPointsForPreviousLevel + currentPoints + value;
            var levelInfo = GameConfigHelper.GetRelationshipLevelAndPointsForSum(gameConfig, character, pointsAfter);
            newLevel = levelInfo.level;
            newPoints = levelInfo.points;
            levelDiff = ((newLevel - currentLevel));
        }
        #endregion

        /// <summary>
        /// Must run before the class is used. It builds the appliers, creates the pending
        /// collections, and registers one add method for each supported resource type.
        /// </summary>
        public void Init()
        {
            // The location applier gets `ApplyGameResourceTransaction`, so resource changes nested
            // in location transactions go through the same type table.
            locationTransactionApplier = new LocationTransactionApplier(ApplyGameResourceTransaction);
            // The refill applier is given the refill amount getter and the energy adder instead of
            // a reference to this class.
            energyRefillApplier = new EnergyRefillTransactionApplier(GetRefillEnergy, AddEnergyValue);
            locationTransactionApplier.Inject();
            furnitureTransactionApplier.Inject();
            gameResourceTypeToUtils = new Dictionary<GameResourceType, Func<GameResourceConfig, int, BaseGameTransaction[]>>();
            pendingDropItems = new Dictionary<int, List<IRewardDropItemView>>();
            pendingTransactions = new List<GameResource>();
            AddDelegate(GameResourceType.Generic, AddGenericValue);
            AddDelegate(GameResourceType.RelationshipPoints, AddRelationshipValue);
            AddDelegate(GameResourceType.Energy, AddEnergyValue);
            AddDelegate(GameResourceType.ExperiencePoints, AddExperienceValue);
            AddDelegate(GameResourceType.Clue, AddClueValue);
        }

        /// <summary>
        /// Registers or replaces the add method for a type; a later call for the same type
        /// overwrites the earlier one.
        /// </summary>
        public void AddDelegate(GameResourceType type, Func<GameResourceConfig, int, BaseGameTransaction[]> method)
        {
            gameResourceTypeToUtils[type] = method;
        }

        /// <summary>
        /// Replaces the model used by all reads and writes, including the energy bonus and pending
        /// subtraction.
        /// </summary>
        public void SetResourceModel(IGameResourceModel resModel)
        {
            this.resModel = resModel;
        }

        public GameResourceConfig GetGameResourceConfig(GameResourceEnum res)
        {
            return resourceConfigs.GetGameResource(res);
        }

        public GameResourceConfig GetGameResourceConfig(int resId)
        {
            return resourceConfigs.GetGameResource(resId);
        }

        /// <summary>
        /// Returns the first configured range that contains the level. A level that no range covers
        /// falls back to the last range.
        /// </summary>
        public LevelMultiplierRange GetLevelMultiplier(int level)
        {
            foreach (var multiplier in gameConfig.levelMutipliers)
            {
                if (multiplier.InRange(level))
                {
                    return multiplier;
                }
            }
            return gameConfig.levelMutipliers.Last();
        }

        /// <summary>
        /// Wraps a single transaction in a batch, so it follows the same path and produces the same
        /// events as a full batch.
        /// </summary>
        public bool ApplyTransaction(BaseGameTransaction transaction, TransactionBatchType type)
        {
            return ApplyTransactionsWithPosition(
                new TransactionBatch
                {
                    transaction = new BaseGameTransaction[] {transaction},
                    type = type
                }, Vector3.zero);
        }

        public void ApplyTransactions(TransactionBatch batch)
        {
            ApplyTransactionsWithPosition(batch, Vector3.zero);
        }

        /// <summary>
        /// Applies each transaction in order by its runtime type, then runs the side effects on
        /// everything applied. It always returns true. A resource that cannot run as a transaction
        /// throws in the middle of the batch, after the earlier entries have already changed the
        /// model.
        /// </summary>
        public bool ApplyTransactionsWithPosition(TransactionBatch batch, Vector3 spawnPosition)
        {
            var appliedTransaction = new List<BaseGameTransaction>();

            var deferredTransaction = new List<BaseGameTransaction>();

            foreach (var baseTransaction in batch.transaction)
            {
                var resourceTransaction = baseTransaction as GameResourceTransaction;
                var locationTransaction = baseTransaction as GameLocationTransaction;
                var playerImageItemTransaction = baseTransaction as GamePlayerImageItemTransaction;
                var energyRefillTransaction = baseTransaction as EnergyRefillTransaction;
                if (resourceTransaction != null && resourceTransaction.resource != null)
                {
                    if (resourceTransaction.resource.CanRunAsTransaction)
                    {
                        // A capped resource is skipped without error, so it appears in neither the
                        // applied batch nor the events.
                        if (!IsCapReached(resourceTransaction.resource))
                        {
                            var appliedGameResourceTransactions = ApplyGameResourceTransaction(resourceTransaction.resource, resourceTransaction.minValue);
                            appliedTransaction.AddRange(appliedGameResourceTransactions);
                            // The original transactions are held back and appended after all
                            // derived ones, such as level changes. The applied batch therefore
                            // lists follow-up transactions first.
                            deferredTransaction.Add(baseTransaction);
                        }
                    }
                    else
                    {
                        throw new Exception("ApplyTransactions \n" + string.Format("Transaction with resource {0} and type {1} cannot be executed", resourceTransaction.resource, resourceTransaction.resource.type));
                    }
                }
                else if (locationTransaction != null)
                {
                    var applied = locationTransactionApplier.Apply(locationTransaction);
                    appliedTransaction.AddRange(applied);
                    deferredTransaction.Add(baseTransaction);
                }
                else if (playerImageItemTransaction != null)
                {
                    furnitureTransactionApplier.Apply(playerImageItemTransaction);
                    deferredTransaction.Add(baseTransaction);
                }
                else if (energyRefillTransaction != null)
                {
                    energyRefillApplier.Apply(energyRefillTransaction);
                    deferredTransaction.Add(baseTransaction);
                }
                else
                {
                    // Unknown transaction types are logged and skipped, and the rest of the batch
                    // still applies.
                    logger.LogError("ApplyTransactions", "Transaction " + baseTransaction.GetType().Name + " not supported");
                }
            }
            appliedTransaction.AddRange(deferredTransaction);

            #region Side Effects

            var appliedBatch = new TransactionBatch
            {
                transaction = appliedTransaction.ToArray(),
                type = batch.type
            };

            // Runs before the events are dispatched, so rewards from a player image level-up are
            // given before the batch is announced.
            ApplyLevelUpRewardsIfNeeded(appliedBatch);

            var changedGameResources = appliedBatch.transaction.FindAll(x => x is GameResourceTransaction).Select(x => x as GameResourceTransaction);
            foreach (var changedGameResource in changedGameResources)
            {
                // The event is marked pending only when the batch itself is of type `Pending`.
                HandlerGameResourceChanged(changedGameResource.resource, changedGameResource.Value, batch.type, batch.type == TransactionBatchType.Pending);
            }

            #endregion

            // Listeners to the model receive the whole applied batch, including the derived level
            // transactions.
            resModel.DispatchModelChanged(appliedBatch);
            return true;
        }

        /// <summary>
        /// Acts only when the batch contains a player image resource transaction. It reads the
        /// level raw, without subtracting pending amounts, and gives the rewards configured for
        /// that level, if any exist.
        /// </summary>
        private void ApplyLevelUpRewardsIfNeeded(TransactionBatch batch)
        {
            var resourceTransactions = batch.transaction.OfType<GameResourceTransaction>();
            var playerImageResourceTransaction = resourceTransactions.Find(x => x.resource != null && x.resource.id == (int)GameResourceEnum.PlayerImage);

            if (playerImageResourceTransaction != null)
            {
                PlayerImageLevelUpReward[] playerImageLevelUpRewards = gameConfig.playerImageLevelUpRewards;
                int level = GetValue((int)GameResourceEnum.PlayerImage, true);
                if (playerImageLevelUpRewards.Length > 0)
                {
                    var rewards = rewardUtils.GetPlayerImageLevelUpRewars(playerImageLevelUpRewards, level);
                    rewardUtils.GivePlayerImageLevelUpRewards(locationModel, rewards);
                }
            }
        }

        #region GameResources

        /// <summary>
        /// Sends a resource change to the add method registered for its type. An unregistered type
        /// throws, which also happens if `Init` has not filled the table.
        /// </summary>
        private BaseGameTransaction[] ApplyGameResourceTransaction(GameResourceConfig config, int amount)
        {
            Func<GameResourceConfig, int, BaseGameTransaction[]> method;
            if (gameResourceTypeToUtils.TryGetValue(config.type, out method))
            {
                var toBeApplied = method(config, amount);
                return toBeApplied;
            }
            throw new InvalidDataException(string.Format("unsupported tranaction type {0} for config {1}", config.type, config.resourceName));
        }
        #endregion

        #region Validation

        /// <summary>
        /// Single-transaction form of the affordability check below.
        /// </summary>
        public CommandError[] GetApplyTransactionsErrors(GameResourceTransaction transaction, IGameResourceModel model)
        {
            return GetApplyTransactionsErrors(new GameResourceTransaction[] {transaction}, model);
        }

        /// <summary>
        /// Sums the changes for each resource whose `CanBeReducedToZero` is false, then reports
        /// each resource whose net cost is more than the player has. For example, changes of −3 and
        /// −4 against a current value of 5 give a required amount of 7 and an error amount of −2.
        /// </summary>
        public CommandError[] GetApplyTransactionsErrors(GameResourceTransaction[] transactions, IGameResourceModel model)
        {
            var commandErrors = new List<CommandError>();

            var mergedTransactions = new Dictionary<GameResourceConfig, int>();

            var consumableTransactions = transactions.FindAll(x => x.resource != null && !x.resource.CanBeReducedToZero);

            consumableTransactions.ForEach(x =>
            {
                if (!mergedTransactions.ContainsKey(x.resource))
                {
                    mergedTransactions[x.resource] = 0;
                }
                mergedTransactions[x.resource] += x.Value;
            });

            foreach (var pair in mergedTransactions)
            {
                int sum = pair.Value;
                if (sum < 0)
                {
                    var config = pair.Key;
                    int requiredAmount = Math.Abs(sum);
                    // The current value has pending amounts subtracted, so items the player has
                    // not collected do not count toward the cost.
                    var currentValue = GetValue(config);

                    if (currentValue < requiredAmount )
                    {
                        var missingSring = string.Format("not enough {0}. Required amount {1}. Present {2}", config.resourceName, requiredAmount, currentValue);
                        logger.Log(missingSring);
                        commandErrors.Add(new ResourceError(config, currentValue - requiredAmount, missingSring));
                    }
                }
            }

            return commandErrors.ToArray();
        }

        /// <summary>
        /// Collects every unmet condition for the requested state: quests that have not reached
        /// their required state, and resources below the required amount. Resource conditions are
        /// skipped when the quest ignores them. A condition with missing config throws instead of
        /// being reported.
        /// </summary>
        public CommandError[] GetQuestStateErrors(QuestConfig questConfig, QuestStateEnum requestState, IGameResourceModel resModel, IQuestsModel questsModel)
        {
            var conditions = questConfig.conditions.FindAll(x => x.state == requestState);
            var commandErrors = new List<CommandError>();

            foreach (var questCondition in conditions)
            {
                foreach (var requiredQuest in questCondition.questConditions)
                {
                    if (requiredQuest.questConfig == null)
                    {
                        throw new Exception("Config for a quest " + questConfig.name + " is wrong. Condition lacks quest");
                    }
                    else if (!IsQuestStateTransitionValid(requiredQuest, questsModel))
                    {
                        var error = "Quest {0} is in improper state. Required state {1}, Actual state {2}";
                        error = string.Format(error, requiredQuest.questConfig.name, requiredQuest.state, GetQuestStateName(questsModel, requiredQuest.questConfig));
                        commandErrors.Add(new QuestError(requiredQuest.questConfig, requiredQuest.state, error));
                    }
                }

                foreach (var resourceCondition in questCondition.resourceConditions)
                {
                    if (resourceCondition == null || resourceCondition.resource == null)
                    {
                        throw new Exception("Resource condition in quest " + questConfig.name + " is incorrect");
                    }
                    else if (!questConfig.ignoreResourceConditionsForAvailableState)
                    {
                        var innerPlayerResource = GetValue(resourceCondition.resource.id);
                        if (innerPlayerResource < resourceCondition.amount)
                        {
                            // The error amount is negative, showing how much is missing, for
                            // example 3 − 5 = −2.
                            commandErrors.Add(new ResourceError(resourceCondition.resource, innerPlayerResource - resourceCondition.amount, string.Empty));
                        }
                    }
                }
            }

            return commandErrors.ToArray();
        }

        /// <summary>
        /// Returns true only when every listed quest meets its required state, and true for an
        /// empty list. A missing quest config throws.
        /// </summary>
        public bool AreQuestConditionsfulfilled(IList<QuestConditionQuest> conditions, IQuestsModel questsModel)
        {
            foreach (var requiredQuest in conditions)
            {
                if (requiredQuest.questConfig == null)
                {
                    throw new Exception("quest config missing in list of conditions");
                }
                else if (!IsQuestStateTransitionValid(requiredQuest, questsModel))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the resource conditions for the state that the player's current values do not
        /// yet meet.
        /// </summary>
        public QuestConditionGameResource[] QuestConditionGameResourcesPlayerNeeded(QuestModel quest, QuestStateEnum requestState)
        {
            List<QuestConditionGameResource> missingGameResources = quest.config.GetResourceConditionsForState(requestState);
            missingGameResources = missingGameResources.FindAll(x => GetValue(x.resource) < x.amount);
            return missingGameResources.ToArray();
        }

        /// <summary>
        /// Goal transactions are compared by `minValue` against the player's values, with pending
        /// amounts subtracted.
        /// </summary>
        public GameResourceTransaction[] QuestGoalsGameResourcesPlayerNeeded(QuestModel quest)
        {
            var missingGameResources = quest.config.goalTransaction.ToList();
            missingGameResources = missingGameResources.FindAll(x => GetValue(x.resource) < x.minValue);
            return missingGameResources.ToArray();
        }

        public void QuestStartResourceConditionsPlayerNeeds(QuestModel quest)
        {
            var missingGameResources = new List<QuestConditionGameResource>();
            foreach (var condition in quest.config.conditions)
            {
                var conditions = condition.resourceConditions;
                missingGameResources.Concat(conditions);
            }
        }

        /// <summary>
        /// Only quests with an acquire-resources goal are checked. Every other goal type counts as
        /// met.
        /// </summary>
        public bool PlayerHasAllResourceGoals(QuestModel quest)
        {
            if (quest.config.goalType == QuestGoalType.AcquireResources)
            {
                var missingGameResources = QuestGoalsGameResourcesPlayerNeeded(quest);
                return missingGameResources.Length == 0;
            }
            return true;
        }

        private string GetQuestStateName(IQuestsModel questsModel, QuestConfig quest)
        {
            QuestModel qestModel = questsModel.GetQuest(quest);
            if (qestModel == null)
            {
                return "None";
            }
            return qestModel.State.ToString();
        }

        /// <summary>
        /// A quest condition holds when the quest's state is at or past the required one, by enum
        /// order. A quest with no model never satisfies a condition.
        /// </summary>
        private bool IsQuestStateTransitionValid(QuestConditionQuest questCondition, IQuestsModel questsModel)
        {
            var isValid = true;
            var questModel = questsModel.GetQuest(questCondition.questConfig);
            if (questModel != null)
            {
                var actualState = questModel.State;
                var requestedState = questCondition.state;
                isValid = actualState >= requestedState;

                if (!isValid
                    && questCondition.questConfig.type == (QuestTypeEnum)2 // the retired Event type (value 2, unused by QuestTypeEnum)
                    && actualState == QuestStateEnum.Collected
                    && requestedState == QuestStateEnum.Available)
                {
                    //On start, the recursive routine that starts events triggers and begin data make the display of the new event
                    //Then it starts the next event and so one
                    //with availableStateQuestDuration set to 0, the dependent quest start condition is ignored and the
                    //state collected allows the event to start
                    //This scenario can happen because a quest also was at the same state
                    //or another quest jumped its state to available before this simultaneous event start
                    //at collected state, there's no chance for simultaneous events
                    isValid = true;
                }
            }
            else
            {
                isValid = false;
            }

            return isValid;
        }
        #endregion

        #region GetValues
        /// <summary>
        /// Logs an error when the lookup returns −1, the value the config overload returns for a
        /// null resource.
        /// </summary>
        public int GetValue(GameResourceEnum item, bool withPending = false)
        {
            var value = GetValue((int) item, withPending);
            if (value == -1)
            {
                logger.LogError("Resource is null: " + item.ToString(), null);
            }
            return value;
        }

        /// <summary>
        /// A null resource is logged and gives −1 instead of throwing.
        /// </summary>
        public int GetValue(GameResourceConfig resource, bool withPending = false)
        {
            if (resource == null)
            {
                logger.LogError("Resource is null", null);
                return -1;
            }
            return GetValue(resource.id, withPending);
        }

        public int GetValue(int id, bool withPending = false)
        {
            return GetValue(gameConfig, timeProvider, userDataModel, id, withPending);
        }

        /// <summary>
        /// Energy is computed from the timer. Other ids create their model entry on first read.
        /// </summary>
        private int GetValue(GameConfig gameConfig, ITimeProvider timeProvider, UserDataModel userDataModel, int id, bool withPending = false)
        {
            if (id == energyId)
            {
                return GetEnergy(gameConfig, timeProvider, userDataModel);
            }

            // The model entry for the id is created if it is missing, so reading an unknown id
            // adds it.
            int value = resModel.FindOrCreateUserGameResource(id).amount;

            int pendingValue = GetPendingValue(id);

            // By default, pending amounts are subtracted. Passing `withPending` true returns the
            // stored amount. The energy path above ignores this flag.
            return !withPending ? value - pendingValue : value;
        }
        #endregion

        #region ProcessPoints
        /// <summary>
        /// One entry per romance level up to `romanceLevelCap`. Levels below the current one are 1,
        /// levels above are 0, and the current level is its point fraction. For example, 30 points
        /// out of 120 gives 0.25. The extra points are added only to the current level and can push
        /// its entry above 1.
        /// </summary>
        public float[] GetDistributedRomanceProgress(CharacterConfig character, int addingPoints = 0)
        {
            var parts = new List<float>();

            var currentLevel = GetValue(character.relationShipLevel.id);

            for (int level = 0; level < gameConfig.romanceLevelCap; level++)
            {
                if (level > currentLevel)
                {
                    parts.Add(0);
                }
                else if (level < currentLevel)
                {
                    parts.Add(1);
                }
                else
                {
                    var currentPoints = GetValue(character.relationShipPoints.id) + addingPoints;
                    var maxPointsForRomanceLevel = GameConfigHelper.GetRelationshipPointsForLevel(gameConfig, character, currentLevel);
                    var filled = (float) currentPoints / (float) maxPointsForRomanceLevel;
                    parts.Add(filled);
                }
            }

            return parts.ToArray();
        }

        /// <summary>
        /// Builds one view row per transaction. The cost is the absolute value of `Value`, and the
        /// player's amount has pending amounts subtracted, so both gains and costs are shown as
        /// positive requirements. A null list gives an empty result.
        /// </summary>
        public IList<RequiredResourceViewData> GetRequiredResourceViewData(IList<GameResourceTransaction> transactions)
        {
            var requiredResourceViewDatas = new List<RequiredResourceViewData>();

            if (transactions != null)
            {
                foreach (var transaction in transactions)
                {
                    int requiredValue = Mathf.Abs(transaction.Value);
                    int userValue = GetValue(transaction.resource);
                    bool userHas = userValue >= requiredValue;

                    var viewData = new RequiredResourceViewData
                    {
                        sprite = transaction.resource.sprite,
                        requiredValue = requiredValue.ToString(),
                        userValue = userValue.ToString(),
                        userHas = userHas
                    };

                    requiredResourceViewDatas.Add(viewData);
                }
            }

            return requiredResourceViewDatas;
        }
        #endregion
    }
}
