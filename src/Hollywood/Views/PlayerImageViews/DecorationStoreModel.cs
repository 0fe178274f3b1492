/*
 * Builds the decoration shop's item list for one item type at the player's current location.
 * GetItemsList splits visible purchasable configs into ordinary items and unique furniture.
 * Ordinary items are locked by unmet resource requirements, and unique furniture by a missing
 * wedding checkpoint. Both kinds become DecorationStoreItem entries with currency, career icon,
 * new-item and worn flags, and the combined list is sorted by StoreItemComparer. SelectedItem is
 * shared state: once it is set, it decides which entry counts as worn. CategoryHasNewItems and
 * HasNewItems rebuild these lists to find out whether any unlocked item is flagged new.
 */
using System;
using System.Collections.Generic;
using Hollywood.Configs;
using Hollywood.Models;
using UnityEngine;
using FenbeVex.Core.Store;
using FenbeVex.Enums;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.Clothes;
using FenbeVex.Game.CareerSystem;
using FenbeVex.Game.PlayerImageSystem;
using FenbeVex.IoC;
using FenbeVex.Utilities;
using FenbeVex.LocationSystem;
using FenbeVex.SceneSystem;
using FenbeVex.Store;
using FenbeVex.Localization;
using Hollywood.Views.DecorationViews;
using FenbeVex.CheckpointSystem;
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.UserResourceEngine.Configs;

namespace Hollywood.Views.PlayerImageViews
{
    public class DecorationStoreModel : IDecorationStoreModel
    {
        [Inject] private IStoreHelper storeHelper;
        [Inject] private GlobalModel globalModel;
        [Inject] private LocationConfigCollection locationConfig;
        [Inject] private Config globalConfig;
        [Inject] private GlobalViewModel globalViewModel;
        [Inject] private ILocalizationManager localization;
        [Inject] private StoreUtils storeUtils;
        [Inject] private IResourceUtils resourceUtils;
        [Inject] private IClothesStoreModel clothStoreModel;
        [Inject] private ICareerModel careerModel;
        [Inject] private ICheckpointModel checkpointModel;
        /// <summary>
        /// Item being previewed in the shop. While it is non-null, it replaces the placed item as
        /// the source of IsWorn in GetItemsList and RetrieveUniqueFurniture.
        /// </summary>
        public DecorationStoreItem SelectedItem { get; private set; }
        public bool IsHomeOffice
        {
            get { return CurrentLocation.sceneType == SceneType.HomeOffice; }
        }
        /// <summary>
        /// Passing null clears the preview, so IsWorn again follows the item actually placed at the
        /// location.
        /// </summary>
        public void SelectItem(DecorationStoreItem item)
        {
            SelectedItem = item;
        }

        /// <summary>
        /// Builds the full sorted list for the type just to scan it, so it costs as much as
        /// GetItemsList, and it returns at the first entry flagged new. Locked items never count,
        /// because NewUnlockedItem is forced false for them.
        /// </summary>
        public bool CategoryHasNewItems(string itemType)
        {
            IEnumerable<DecorationStoreItem> items = GetItemsList(itemType);
            foreach (var item in items)
            {
                if (item.StoreItem.NewUnlockedItem)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Resolved on each read from the current location id, so it follows location changes
        /// without caching.
        /// </summary>
        public LocationConfig CurrentLocation
        {
            get { return locationConfig.GetLocationConfig(globalModel.locationsModel.CurrentLocationId); }
        }
        
        public IEnumerable<DecorationStoreItem> GetItemsList(string itemType)
        {
            var itemsList = new List<DecorationStoreItem>();
            IGameResourceCollection gameResourceCollection = globalConfig.GameResources;
           
            // Hidden configs are dropped from both groups. Unique furniture is split off because
            // its lock comes from a wedding checkpoint rather than from resource requirements.
            PurchaseItem[] purchaseableHomeItems = globalConfig.PlayerImagePurchasableItems
                .FindAll(x => !x.hidden && !x.isUniqueFurniture)
                .ToArray();
            
            PurchaseItem[] uniqueFurnitureItems = globalConfig.PlayerImagePurchasableItems
                .FindAll(x => x.isUniqueFurniture && !x.hidden)
                .ToArray();

            LocationConfig currentLocation = locationConfig.GetLocationConfig(globalModel.locationsModel.CurrentLocationId);
            
            foreach (var purchaseItem in purchaseableHomeItems)
            {
                // Only the first transaction of each config is used to find the item it sells.
                GamePlayerImageItemTransaction resourceItem = purchaseItem.playerImageItems.First();
                var item = resourceItem.item;
                // Skips configs whose item is missing, belongs to another type, or is placed at a
                // different location.
                if (item == null || item.ItemType != itemType || item.location != currentLocation)
                {
                    continue;
                }

                IList<PurchaseItemRequirement> missingRequirement = GetRequirementsNotMetForItem(purchaseItem);
                // A null result from GetRequirementsNotMetForItem means every requirement is met.
                // A non-null list always has at least one entry, so First() below finds one.
                bool isLocked = missingRequirement != null;
                UnlockRequirement requirement = isLocked ? storeHelper.ToUnlockRequirement(missingRequirement.First()) : null;
                bool wasPurchased = globalModel.playerImage.ContainsItem(item);

                string description = localization[item.title.TextKey.Translate()];
                // Soft currency shows the Cash icon; any other currency type shows the Diamonds
                // icon.
                GameResourceConfig currency = purchaseItem.currencyType == CurrencyType.SoftCurrency
                    ? QuestLogicExtensions.ResourceEnumToConfig(GameResourceEnum.Cash, gameResourceCollection)
                    : QuestLogicExtensions.ResourceEnumToConfig(GameResourceEnum.Diamonds, gameResourceCollection);
                
                bool isNewUnlockedItem = clothStoreModel.IsNewUnlockedStoreItem(item.id);

                Sprite careerIcon = GetCareerIcon(purchaseItem);
                
                DecorationItem storeItem = new DecorationItem
                {
                    CurrencyIcon = currency.sprite,
                    Config = purchaseItem,
                    Locked = isLocked,
                    Requirement = requirement,
                    Purchased = wasPurchased,
                    Description = description,
                    StatusIcon = gameResourceCollection.GetGameResource(GameResourceEnum.PlayerImage).sprite,
                    CareerIcon = careerIcon,
                    NewUnlockedItem = isNewUnlockedItem && !isLocked,
                    ItemConfig = item
                };

                HomeItemConfig wornItem = globalModel.playerImage.GetItem(currentLocation, itemType);
                // With no preview selected, an entry is worn when its item is the one placed at
                // this location for the type. With a preview selected, only the entry whose
                // purchase config matches the selection is marked.
                bool isWorn = SelectedItem == null
                    ? item == wornItem
                    : purchaseItem == SelectedItem.StoreItem.Config;
                itemsList.Add(new DecorationStoreItem {StoreItem = storeItem, IsWorn = isWorn});
            }

            if (uniqueFurnitureItems.Count() > 0)
            {
                List<DecorationStoreItem> uniqueItems =
                    RetrieveUniqueFurniture(uniqueFurnitureItems, itemType, currentLocation);
                
                itemsList = itemsList.Concat(uniqueItems);
            }


            // Sorting happens after the unique items are appended, so both groups are ordered
            // together.
            itemsList.Sort(StoreItemComparer);
            return itemsList;
        }

        /// <summary>
        /// Mirrors the ordinary-item loop in GetItemsList except for how the lock and its unlock
        /// requirement are built.
        /// </summary>
        private List<DecorationStoreItem> RetrieveUniqueFurniture(PurchaseItem[] items, string itemType,
            LocationConfig currentLocation)
        {
            List<DecorationStoreItem> itemsList = new List<DecorationStoreItem>();
            IGameResourceCollection gameResourceCollection = globalConfig.GameResources;
            foreach (var purchaseItem in items)
            {
                GamePlayerImageItemTransaction resourceItem = purchaseItem.playerImageItems.First();
                var item = resourceItem.item;
                if (item == null || item.ItemType != itemType || item.location != currentLocation)
                {
                    continue;
                }

                // Unique furniture ignores resource requirements. It stays locked until the
                // wedding checkpoint for its character exists, and its unlock requirement shows
                // that character's relationship icon.
                bool isLocked = !WeddingMilestoneReached(purchaseItem);
                UnlockRequirement requirement = isLocked
                    ? storeHelper.CreateWeddingUnlockRequirement(purchaseItem.weddingCharacter
                        .characterRelationshipIconPath)
                    : null;
                bool wasPurchased = globalModel.playerImage.ContainsItem(item);

                string description = localization[item.title.TextKey.Translate()];
                GameResourceConfig currency = purchaseItem.currencyType == CurrencyType.SoftCurrency
                    ? QuestLogicExtensions.ResourceEnumToConfig(GameResourceEnum.Cash, gameResourceCollection)
                    : QuestLogicExtensions.ResourceEnumToConfig(GameResourceEnum.Diamonds, gameResourceCollection);

                bool isNewUnlockedItem = clothStoreModel.IsNewUnlockedStoreItem(item.id);

                Sprite careerIcon = GetCareerIcon(purchaseItem);
                
                DecorationItem storeItem = new DecorationItem
                {
                    CurrencyIcon = currency.sprite,
                    Config = purchaseItem,
                    Locked = isLocked,
                    Requirement = requirement,
                    Purchased = wasPurchased,
                    Description = description,
                    StatusIcon = gameResourceCollection.GetGameResource(GameResourceEnum.PlayerImage).sprite,
                    CareerIcon = careerIcon,
                    NewUnlockedItem = isNewUnlockedItem && !isLocked,
                    ItemConfig = item
                };

                HomeItemConfig wornItem = globalModel.playerImage.GetItem(currentLocation, itemType);
                bool isWorn = SelectedItem == null
                    ? item == wornItem
                    : purchaseItem == SelectedItem.StoreItem.Config;
                itemsList.Add(new DecorationStoreItem {StoreItem = storeItem, IsWorn = isWorn});
            }

            return itemsList;
        }

        /// <summary>
        /// Returns null unless the first transaction's item is gear. For gear, the first career
        /// bonus picks the career whose tooltip icon is shown.
        /// </summary>
        private Sprite GetCareerIcon(PurchaseItem item)
        {
            Sprite careerIcon = null;
            GamePlayerImageItemTransaction transaction = item.playerImageItems.First();
            if (transaction != null && transaction.item.IsGearItem())
            {
                CareerGearBonus gearBonuses = transaction.item.careerGearBonus[0];
                CareerSpecializationConfig careerConfig = careerModel.GetConfig(gearBonuses.careerType);
                careerIcon = careerConfig.CareerTooltipIcon;
            }

            return careerIcon;
        }

        /// <summary>
        /// Checks one category per PlayerImageItems entry, so entries that share an item type
        /// rebuild the same list. Stops at the first category that has a new item.
        /// </summary>
        public bool HasNewItems()
        {
            IList<HomeItemConfig> homeTypes = globalConfig.PlayerImageItems;
            foreach (var itemType in homeTypes)
            {
                if (CategoryHasNewItems(itemType.ItemType))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Orders purchased items first, then unlocked items before locked ones. Two locked items
        /// that both carry a requirement are ordered by requirement resource type, then by required
        /// value ascending. Otherwise currency is compared in descending order, and ascending price
        /// breaks ties. For example, two unlocked, unpurchased items in the same currency priced
        /// 500 and 200 list the 200 one first.
        /// </summary>
        private static int StoreItemComparer(DecorationStoreItem firstItem, DecorationStoreItem secondItem)
        {
            DecorationItem firstStoreItem = firstItem.StoreItem;
            DecorationItem secondStoreItem = secondItem.StoreItem;
            // The operands are swapped so that true (purchased) sorts before false.
            int comparison = secondStoreItem.Purchased.CompareTo(firstStoreItem.Purchased);
            if (comparison != 0) return comparison;

            comparison = firstStoreItem.Locked.CompareTo(secondStoreItem.Locked);
            if (comparison != 0) return comparison;
            
            if (firstStoreItem.Locked && firstStoreItem.Requirement != null && secondStoreItem.Requirement != null)
            {
                comparison = firstStoreItem.Requirement.ResourceType.CompareTo(secondStoreItem.Requirement.ResourceType);
                if (comparison != 0) return comparison;
                return firstStoreItem.Requirement.Value.CompareTo(secondStoreItem.Requirement.Value);
            }

            comparison = secondStoreItem.Currency.CompareTo(firstStoreItem.Currency);
            if (comparison != 0) return comparison;

            return firstStoreItem.Price.CompareTo(secondStoreItem.Price);
        }

        /// <summary>
        /// Keeps only requirements whose current resource value is below the required one, for
        /// example a value of 7 against a required 10. Returns null when none are unmet or when the
        /// config has no requirement list, and callers read null as unlocked.
        /// </summary>
        private IList<PurchaseItemRequirement> GetRequirementsNotMetForItem(PurchaseItem item)
        {
            if (item.requirements == null)
            {
                return null;
            }
            IList<PurchaseItemRequirement> notMetRequirements = item.requirements.FindAll(x =>
                (resourceUtils.GetValue(x.config, false) < x.value));
            List<PurchaseItemRequirement> requirementsNoRelationshipPopup = new List<PurchaseItemRequirement>(
                notMetRequirements);

            if (requirementsNoRelationshipPopup.Count == 0)
            {
                return null;
            }

            return requirementsNoRelationshipPopup;
        }
        
        /// <summary>
        /// Unlock test for unique furniture: true once the checkpoint named after the item's
        /// wedding character has been recorded.
        /// </summary>
        private bool WeddingMilestoneReached(PurchaseItem item)
        {
            return checkpointModel.HasCheckpoint("Wedding_" + item.weddingCharacter.name);
        }
    }
}
