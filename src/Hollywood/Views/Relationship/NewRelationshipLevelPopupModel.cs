/*
 * Builds the data for a relationship level-up popup. Init takes a character, the new level and a
 * level difference. Unless a checkpoint keyed by the character id and level exists, it collects
 * resource rewards and location changes from the character's level-up reward configs, player-image
 * items whose relationship-level requirement equals the level, and clothes the library reports as
 * unlocked. All four lists are assigned either way, and they stay empty when the checkpoint
 * exists. GetPoints reads current and required relationship points, so it needs Init to have run
 * first.
 */
using System;
using System.Collections.Generic;
using FenbeVex.Configs;
using FenbeVex.Core.UI;
using FenbeVex.Game.Clothes;
using FenbeVex.LocationSystem;
using FenbeVex.RewadsSystem;
using FenbeVex.UserResourceEngine.Configs;
using Hollywood.Views.Rewards;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.Game;
using FenbeVex.Localization;
using FenbeVex.QuestEngine.Models;
using FenbeVex.RomanceSystem;
using Hollywood.Configs;
using FenbeVex.CheckpointSystem;
using FenbeVex.IoC;
using FenbeVex.Store;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using UnityEngine;

namespace Hollywood.Views.Relationship
{
    public class NewRelationshipLevelPopupModel : FenbeVex.IoC.Injectable
    {
        [Inject] private ILocalizationManager localization;
        [Inject] private IClothesLibrary clothesLibrary;
        [Inject] private GameConfig gameConfig;
        [Inject] private IWidgetManager widgetManager;
        [Inject] private IResourceUtils resUtils;
        [Inject] private RewardsSystemUtils rewardsSystemUtils;
        [Inject] private Config config;
        [Inject] private IRomanceModel romanceModel;
        [Inject] private ICheckpointModel checkpoints;

        public int level { get; private set; }
        public CharacterConfig character { get; private set; }
        public IList<GameResourceTransaction> reward { get; private set; }
        public IList<UnlockedItemData> unlockedLocations { get; private set; }
        public IList<UnlockedItemData> unlockedImageItems { get; private set; }
        public IList<UnlockedItemData> unlockedClothes { get; private set; }

        public void Init(CharacterConfig character, int level, int levelDiff)
        {
            this.level = level;
            this.character = character;
            var rewardConfigs = character.relationshipLevelUpReward;

            var reward = new List<GameResourceTransaction>();
            var unlockedLocations = new List<UnlockedItemData>();
            var unlockedImageItems = new List<UnlockedItemData>();
            var unlockedClothes = new List<UnlockedItemData>();
            // For example, a character id of 7 and a level of 3 give the key "LevelUpReward_7_3".
            string key = $"LevelUpReward_{character.id}_{level}";
           
            // This method only reads the checkpoint; it never records one.
            if (false == checkpoints.HasCheckpoint(key))
            {
                // Transactions whose resource is null are skipped.
                var rewards = rewardsSystemUtils.GetLevelUpRewards(rewardConfigs, level, levelDiff);
                foreach (RelationshipLevelUpReward r in rewards)
                {
                    foreach (GameResourceTransaction transaction in r.gameResourceRewards)
                    {
                        if (null != transaction.resource)
                        {
                            reward.Add(transaction);
                        }
                    }
                }
                
                {
                    // The same rewards are fetched again with the same arguments, this time for
                    // their location state changes.
                    var locationRewards = rewardsSystemUtils.GetLevelUpRewards(rewardConfigs, level, levelDiff);
                    foreach (RelationshipLevelUpReward r in locationRewards)
                    {
                        foreach (LocationStateChange locationStateChange in r.locationStateChanges)
                        {
                            if (null != locationStateChange.config)
                            {
                                // Every location is shown as Lock unless its new state is
                                // Unlocked; changes without a config are skipped.
                                var lockState = RewardWidget.LockState.Lock;
                                if (LocationState.Unlocked == locationStateChange.state.state)
                                {
                                    lockState = RewardWidget.LockState.Unlock;
                                }

                                unlockedLocations.Add(new UnlockedItemData
                                {
                                    message = localization.Get(locationStateChange.state.message),
                                    messageRelationshipView = localization.Get(locationStateChange.state.messageInRelationshipView),
                                    iconSprite = locationStateChange.config.iconSprite,
                                    state = lockState
                                });
                            }
                        }
                    }
                    
                    {
                       

                        // Keeps only the purchasable items whose requirement matches this
                        // character and exactly this level.
                        var purchaseItems = config.PlayerImagePurchasableItems.FindAll(justUnlockedForCharacter(character, level));
                        foreach (PurchaseItem p in purchaseItems)
                        {
                            foreach (GamePlayerImageItemTransaction iitem in p.playerImageItems)
                            {
                                string imgItemTitle = localization.Get(iitem.item.title.TextKey);
                                unlockedImageItems.Add(new UnlockedItemData
                                {
                                    message = imgItemTitle,
                                    iconSprite = null,
                                    state = RewardWidget.LockState.Unlock
                                });
                            }
                        }
                        
                        {
                            // The clothes come from the library's lookup for this character's
                            // relationship-level resource and level.
                            var clothes = clothesLibrary.GetUnlockedItems(character.relationShipLevel, level);
                            foreach (ClothesConfig item in clothes)
                            {
                                unlockedClothes.Add(new UnlockedItemData
                                {
                                    message = item.Title,
                                    iconSprite = null,
                                    state = RewardWidget.LockState.Unlock
                                });
                            }
                        }
                    }
                }
            }

            // The lists are assigned at the end, so each Init replaces the results of the previous
            // one.
            this.reward = reward;
            this.unlockedLocations = unlockedLocations;
            this.unlockedImageItems = unlockedImageItems;
            this.unlockedClothes = unlockedClothes;
        }

        /// <summary>
        /// Returns true on the first requirement that is of RelationshipLevel type, targets this
        /// character's relationship-level config and has a value equal to level. For example, a
        /// requirement of 3 on that config matches level 3 but not level 4, and an item with no
        /// requirements never matches.
        /// </summary>
        private Func<PurchaseItem, bool> justUnlockedForCharacter(CharacterConfig character, int level)
        {
            return purchaseItem =>
            {
                PurchaseItemRequirement[] requirements = purchaseItem.requirements;
                if (null == requirements || requirements.Length == 0)
                {
                    return false;
                }

                foreach (PurchaseItemRequirement requirement in requirements)
                {
                    if (requirement.config.type != GameResourceType.RelationshipLevel)
                    {
                        continue;
                    }

                    if (character.relationShipLevel != requirement.config)
                    {
                        continue;
                    }

                    if (requirement.value == level)
                    {
                        return true;
                    }
                }

                return false;
            };
        }

        /// <summary>
        /// points is the player's current relationship-point value, and pointsMax is the amount the
        /// game config gives for this character at the stored level.
        /// </summary>
        public void GetPoints(out int points, out int pointsMax)
        {
            GameResourceConfig config = character.relationShipPoints;
            points = resUtils.GetValue(config);
            pointsMax = gameConfig.GetRelationshipPointsForLevel(character, level);
        }

        /// <summary>
        /// Only location entries fill messageRelationshipView, and image-item and clothes entries
        /// leave iconSprite null.
        /// </summary>
        public class UnlockedItemData
        {
            public string message;
            public string messageRelationshipView;
            public Sprite iconSprite;
            public RewardWidget.LockState state;
        }
    }
}
