/*
 * Builds the clothes and colour lists the store shows and runs purchases through the resource
 * command executor. Category, subcategory and the purchased-only flag decide what UpdateItems puts
 * into Items and Colors; every change to them rebuilds both lists and raises OnItemsUpdate. An
 * item's lock state comes from comparing its requirements with the player's current resources, and
 * its new flag comes from checkpoints. A comparer sorts the items with owned ones first. Gifting
 * mode also hides what the friend model already owns. The purchase methods rebuild the affected
 * list after the command runs and raise events only when it succeeds.
 */
using System.Collections.Generic;
using System.Linq;
using FenbeVex.IoC;
using UnityEngine;
using FenbeVex.Store;
using FenbeVex.Enums;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using Assets.FenbeVex.Game.GameResourceSystem.Utils;
using FenbeVex.Configs;
using FenbeVex.ResourcesEngine;
using FenbeVex.Localization;
using FenbeVex.CheckpointSystem;
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.Game.Characters;
using FenbeVex.Game.PlayerImageSystem.Models;

namespace FenbeVex.Game.Clothes
{
    using FenbeVex.Utilities;

    public class ClothesStoreModel : IClothesStoreModel
    {
        #region Constants

        /// <summary>
        /// Checkpoint checked in GetFilteredColors; until the player has it, only purchased colours
        /// are listed.
        /// </summary>
        const string HudCheckpoint = "UnlockHUD1";

        #endregion

        #region Events

        /// <summary>
        /// Raised after the visible item and colour lists are rebuilt and after a successful
        /// purchase. Init drops all of its subscribers.
        /// </summary>
        public event System.Action OnItemsUpdate;
        /// <summary>
        /// Raised only when a purchase command succeeds, right after OnItemsUpdate.
        /// </summary>
        public event System.Action OnItemsPurchased;

        #endregion

        #region Dependencies

        [Inject] private IClothesLibrary clothesLibrary;
        [Inject] private IColorsLibrary colorsLibrary;
        [Inject] private IClothesCategoriesLibrary categoriesLibrary;
        [Inject] private IResourceCommandExecutor commandExecutor;
        [Inject] private ICharacterClothesModel clothesModel;
        [Inject] private IGameResourceModel resourceModel;
        [Inject] private IResourceUtils resUtils;
        [Inject] private IGameResourceCollection gameResources;
        [Inject] private ICharacterCollectionConfig characterCollection;
        [Inject] private ILocalizationManager localization;
        [Inject] private ICheckpointModel checkpointModel;
        [Inject] private IResourceManager resourceManager;
        [Inject] private PlayerImageModel playerImage;

        #endregion

        #region Properties

        /// <summary>
        /// Setting a category also resets the subcategory to that category's first one; see
        /// SetCategory.
        /// </summary>
        public ClothesCategory Category
        {
            get { return category; }
            set
            {
                SetCategory(value);
            }
        }

        /// <summary>
        /// This setter and the ones for ShowPurchasedOnly and both HUD flags write the field and
        /// then call UpdateItems. Each change therefore rebuilds Items and Colors and raises
        /// OnItemsUpdate.
        /// </summary>
        public ClothesSubcategory Subcategory
        {
            get { return subcategory; }
            set
            {
                subcategory = value;
                this.UpdateItems();
            }
        }

        public IEnumerable<ClothesCategory> AllCategories
        {
            get 
            {
                // Lists every value of the enum, whether or not the categories library has an
                // entry for it.
                return System.Enum.GetValues(typeof(ClothesCategory)).Cast<ClothesCategory>();
            }
        }

        /// <summary>
        /// Set by SetCategory. It is null when the chosen category has no subcategories in the
        /// categories library.
        /// </summary>
        public IEnumerable<ClothesSubcategory> CurrentSubcategories
        {
            get; private set;
        }

        public bool ShowPurchasedOnly
        {
            get { return showPurchasedOnly; }
            set
            {
                showPurchasedOnly = value;
                this.UpdateItems();
            }
        }

        public bool ResourcesHUDShown
        {
            get { return resourcesHUDShown; }
            set
            {
                resourcesHUDShown = value;
                this.UpdateItems();
            }
        }

        public bool PlayerImageHUDShown
        {
            get { return playerImageHUDShown; }
            set
            {
                playerImageHUDShown = value;
                this.UpdateItems();
            }
        }

        public IEnumerable<ClothesStoreItem> Items
        {
            get { return items; }
        }

        public IEnumerable<ColorStoreItem> Colors
        {
            get { return colors; }
        }

        public IEnumerable<KeyValuePair<ClothesSubcategory, List<ColorStoreItem>>> ColorsByCategory
        {
            get {
                return GetColorsByCategory(); 
            } 
        }

        /// <summary>
        /// Reads colors, which stays null until UpdateItems or PurchaseColors has run at least
        /// once.
        /// </summary>
        public bool hasColorsInCategory
        {
            get { return colors.Count > 0; }
        }

        public string SelectedColor
        {
            get; private set;
        }

        /// <summary>
        /// Built fresh on every read from the whole library. It ignores category, subcategory and
        /// gifting but honours ShowPurchasedOnly.
        /// </summary>
        public IEnumerable<ClothesStoreItem> AllItems
        {
            get { return GetAllItems(); }
        }

        /// <summary>
        /// Rebuilt on every read. Unlike Colors, it is not filtered by category, subcategory,
        /// ShowPurchasedOnly or checkpoint.
        /// </summary>
        public IEnumerable<ColorStoreItem> AllColors
        {
            get { return GetAllColors(); }
        }

        public bool IsGifting { get; set; }

        /// <summary>
        /// Must be set whenever IsGifting is true, because GetFilteredItems asks it which items the
        /// friend already owns.
        /// </summary>
        public FriendCharacterClothesModel FriendModel { get; set; }
        #endregion

        #region Fields

        private ClothesCategory category;
        private ClothesSubcategory subcategory = ClothesSubcategory.Hair;
        private bool showPurchasedOnly;

        private bool resourcesHUDShown;
        private bool playerImageHUDShown;

        private List<ClothesStoreItem> items;
        private List<ColorStoreItem> colors;

        #endregion

        /// <summary>
        /// Drops every OnItemsUpdate subscriber; OnItemsPurchased keeps its handlers.
        /// </summary>
        public void Init()
        {
            this.OnItemsUpdate = null;
        }

        public void UpdateItems()
        {
            this.items = GetFilteredItems();
            this.colors = GetFilteredColors();
            this.OnItemsUpdate.Dispatch();
        }

        public bool PurchaseItem(ClothesStoreItem item)
        {
            return PurchaseItems(new[] { item });
        }

        /// <summary>
        /// Buys all given items in one BuyClothesCommand. The item list is rebuilt even when the
        /// command fails, so lock and purchase flags follow the resource state. Colours are not
        /// refreshed here, and events fire only on success.
        /// </summary>
        public bool PurchaseItems(IEnumerable<ClothesStoreItem> itemsToPurchase)
        {
            var clothes = new List<ClothesConfig>();
            foreach (var storeItem in itemsToPurchase)
            {
                clothes.Add(storeItem.Config);
            }

            var executed = commandExecutor.Execute(new BuyClothesCommand(clothes));
            this.items = GetFilteredItems();
            if (executed)
            {
                this.OnItemsUpdate.Dispatch();
                this.OnItemsPurchased.Dispatch();
            }
            return executed;
        }

        public bool PurchaseColor(ColorStoreItem item)
        {
            return PurchaseColors(new[] { item });
        }

        /// <summary>
        /// Mirrors PurchaseItems for colours. Only the colour list is rebuilt, and events fire only
        /// on success.
        /// </summary>
        public bool PurchaseColors(IEnumerable<ColorStoreItem> items)
        {
            var colors = new List<ColorConfig>();
            foreach (var storeItem in items)
            {
                colors.Add(storeItem.Config);
            }

            var executed = commandExecutor.Execute(new BuyColorsCommand(colors));
            this.colors = GetFilteredColors();
            if (executed)
            {
                this.OnItemsUpdate.Dispatch();
                this.OnItemsPurchased.Dispatch();
            }

            return executed;
        }

        /// <summary>
        /// Scans the whole library rather than the visible list, so gifting filters do not apply.
        /// NewUnlockedItem is set only on unpurchased items, and ShowPurchasedOnly drops those, so
        /// this returns false whenever ShowPurchasedOnly is on.
        /// </summary>
        public bool IsThisCategoryHasNewItems(ClothesCategory category){
            var items = GetFilteredItemsByCategory(category);

            foreach (var item in items) {
                if(item.NewUnlockedItem)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Same check by subcategory, across all categories.
        /// </summary>
        public bool IsThisSubCategoryHasNewItems(ClothesSubcategory category){
            var items = GetFilteredItemsBySubCategory(category);

            foreach (var item in items) {
                if(item.NewUnlockedItem)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Looks the category up in the categories library by its enum name. With no entry, or an
        /// empty subcategory array, the subcategory becomes Undefined and CurrentSubcategories
        /// null; otherwise the first listed subcategory is selected. Both fields are set before
        /// UpdateItems, which filters by them.
        /// </summary>
        private void SetCategory(ClothesCategory value)
        {
            var key = value.ToString();
            var cat = categoriesLibrary[key];
            var enableSubcategories = cat != null && cat.categories != null && cat.categories.Length > 0;
            subcategory = !enableSubcategories ? ClothesSubcategory.Undefined : cat.categories[0];
            category = value;
            CurrentSubcategories = !enableSubcategories ? null : cat.categories;

            UpdateItems();
        }

        private List<ColorStoreItem> GetAllColors()
        {
            var items = new List<ColorStoreItem>();
            foreach (var item in colorsLibrary.Items)
            {
                // A colour counts as owned when it has been bought or when it is free.
                var purchased = clothesModel.IsColorPurchased(item.name) || item.Price == 0;
                var currency = GetCurrencyResource(item.CurrencyType);

                items.Add(new ColorStoreItem
                {
                    CurrencyIcon = currency.sprite,
                    Config = item,
                    Purchased = purchased
                });
            }

            return items;
        }

        /// <summary>
        /// Base rule: an item is locked when at least one requirement is unmet, because
        /// GetRequirementsNotMetForItem returns null when all are met. GetAllItems reads the first
        /// list entry whenever this returns true, so an override must return true only with a
        /// non-empty list.
        /// </summary>
        protected virtual bool IsLocked(ClothesConfig item, IList<PurchaseItemRequirement> requirements)
        {
            return requirements != null;
        }

        private List<ClothesStoreItem> GetAllItems()
        {
            var items = new List<ClothesStoreItem>();
            // Read once per rebuild and copied onto every item as showStatus.
            bool HasUnlockStatusCheckpoint = checkpointModel.HasCheckpoint("UnlockStatus");
           
            foreach (var item in clothesLibrary.Items)
            {
                // Items marked isNPC never reach the store.
                if (item.isNPC)
                    continue;
                
                var requirements = GetRequirementsNotMetForItem(item.requirements);
                var locked = IsLocked(item, requirements);
                // A locked item is never purchased, even if the player owns it or it is free.
                var purchased = !locked && ( 
                    clothesModel.IsItemPurchased(item.name) ||
                    item.Price == 0);

                if (showPurchasedOnly && !purchased)
                    continue;

                bool newUnlockedItem = false;
                // Only unlocked, priced and not-yet-owned items can be flagged new; free items
                // already count as purchased.
                if(!locked && item.Price != 0 && !purchased){
                    newUnlockedItem = IsNewUnlockedStoreItem(item.id);
                }

                var currency = GetCurrencyResource(item.CurrencyType);
                // The first entry of the unmet list is shown as the unlock condition.
                var unlockRequirement = locked ? ToUnlockRequirement(requirements[0]) : null;

               

                items.Add(new ClothesStoreItem
                {
                    CurrencyIcon = currency.sprite,
                    Config = item,
                    Locked = locked,
                    Purchased = purchased,
                    Requirement = unlockRequirement,
                    NewUnlockedItem = newUnlockedItem,
                    showStatus  = HasUnlockStatusCheckpoint
                });
            }
            return items;
        }

        /// <summary>
        /// An item is new when no checkpoint is stored under its id, or that checkpoint's value is
        /// 0, and the player image does not contain it. The item id is used directly as the
        /// checkpoint key.
        /// </summary>
        public bool IsNewUnlockedStoreItem(string id){
            bool isPlayerImageItem = playerImage.ContainsItem(id);
            CheckpointVO checkpoint;
            string itemId = id;
            checkpointModel.Get(itemId, out checkpoint);
            bool isNew = (checkpoint == null || checkpoint.value == 0) ? true : false;

            return !isPlayerImageItem && isNew;
        }

        //Get filtered by specific category like outfit dresses
        private List<ClothesStoreItem> GetFilteredItemsByCategory(ClothesCategory theCategory)
        {
            var items = new List<ClothesStoreItem>();
            foreach (var item in GetAllItems())
            {
                if (item.Config.Category != theCategory)
                    continue;
                items.Add(item);
            }
            return items;   
        }

        private List<ClothesStoreItem> GetFilteredItemsBySubCategory(ClothesSubcategory theCategory)
        {
            var items = new List<ClothesStoreItem>();
            foreach (var item in GetAllItems())
            {
                if (item.Config.Subcategory != theCategory)
                    continue;
                items.Add(item);
            }
            return items;   
        }

        /// <summary>
        /// Keeps items of the current category whose subcategory matches the current one or is
        /// Undefined, so Undefined items appear in every subcategory. When gifting, items the
        /// friend already owns and free items are dropped. The result is ordered by
        /// StoreItemComparer.
        /// </summary>
        private List<ClothesStoreItem> GetFilteredItems()
        {
            var items = new List<ClothesStoreItem>();
            foreach (var item in GetAllItems())
            {
                if (item.Config.Category != this.category)
                    continue;

                if ((item.Config.Subcategory != ClothesSubcategory.Undefined) &&
                    (item.Config.Subcategory != this.subcategory))
                    continue;

                if (IsGifting && FriendModel.IsItemPurchased(item.Config.id))
                    continue;

                if (IsGifting && item.Config.Price == 0)
                    continue;

                items.Add(item);
            }

            items.Sort(StoreItemComparer);

            return items;
        }

        /// <summary>
        /// Orders purchased items first, then unlocked before locked. Locked items then sort by
        /// requirement resource type, then required value ascending, then name. Unlocked items sort
        /// by currency with the higher CurrencyType value first, then price ascending, then name.
        /// For example, two unlocked, unowned items in the same currency priced 50 and 20 come out
        /// as 20 then 50.
        /// </summary>
        private int StoreItemComparer(ClothesStoreItem first, ClothesStoreItem second)
        {
            // The arguments are swapped so that true sorts before false.
            int compareResult = second.Purchased.CompareTo(first.Purchased);

            if (compareResult != 0)
                return compareResult;

            compareResult = first.Locked.CompareTo(second.Locked);
            if (compareResult != 0)
                return compareResult;

            // Both items are locked here, because mixed pairs have already returned above, and
            // GetAllItems gives every locked item a Requirement.
            if (first.Locked)
            {
                compareResult = first.Requirement.ResourceType.CompareTo(second.Requirement.ResourceType);
                if (compareResult != 0)
                    return compareResult;

                compareResult = first.Requirement.Value.CompareTo(second.Requirement.Value);
                if (compareResult != 0)
                    return compareResult;

                return first.Config.name.CompareTo(second.Config.name);
            }
            
            compareResult = second.Currency.CompareTo(first.Currency);
            if (compareResult != 0)
                return compareResult;

            compareResult = first.Price.CompareTo(second.Price);
            if (compareResult != 0)
                return compareResult;

            return first.Config.name.CompareTo(second.Config.name);
        }

        /// <summary>
        /// Unlike items, colours need an exact category and subcategory match, with no Undefined
        /// wildcard.
        /// </summary>
        private List<ColorStoreItem> GetFilteredColors()
        {
            bool HasUnlockStatusCheckpoint = checkpointModel.HasCheckpoint(HudCheckpoint);
            
            var items = new List<ColorStoreItem>();
            foreach (var item in colorsLibrary.Items)
            {
                if (item.Category != this.category || item.Subcategory != this.subcategory)
                    continue;

                var purchased = clothesModel.IsColorPurchased(item.name) || item.Price == 0;
                if (showPurchasedOnly && !purchased)
                    continue;

                // Before the HUD checkpoint, unowned colours are hidden.
                if(!HasUnlockStatusCheckpoint && !purchased)
                    continue;

                var currency = GetCurrencyResource(item.CurrencyType);
                items.Add(new ColorStoreItem
                {
                    CurrencyIcon = currency.sprite,
                    Config = item,
                    Purchased = purchased
                });
            }

            // Unpurchased colours come first, because false sorts before true, then colours sort
            // by name. This is the reverse of the item order.
            return new List<ColorStoreItem>
            (
                from x in items
                orderby x.Purchased, x.Config.name
                select x
            );
        }

        /// <summary>
        /// Groups every library colour by subcategory, regardless of the current category or
        /// filters; a list is created the first time its subcategory appears. Rebuilt on each read
        /// of ColorsByCategory.
        /// </summary>
        private Dictionary<ClothesSubcategory, List<ColorStoreItem>> GetColorsByCategory()
        {
            var colorsbycat = new Dictionary<ClothesSubcategory, List<ColorStoreItem>>();

            foreach (var item in colorsLibrary.Items)
            {
                var purchased = clothesModel.IsColorPurchased(item.name) || item.Price == 0;
                var currency = GetCurrencyResource(item.CurrencyType);
                var colorItem = new ColorStoreItem
                {
                    CurrencyIcon = currency.sprite,
                    Config = item,
                    Purchased = purchased
                };
                List<ColorStoreItem> catitems;
                if (!colorsbycat.TryGetValue(item.Subcategory, out catitems))
                {
                    catitems = new List<ColorStoreItem>();
                    colorsbycat.Add(item.Subcategory, catitems);
                }
                catitems.Add(colorItem);
            }

            return colorsbycat;
        }

        /// <summary>
        /// A requirement is unmet when the current amount from resUtils is below the required
        /// value, for example needing 10 while holding 7. Returns null both for null input and when
        /// nothing is unmet, which IsLocked reads as unlocked.
        /// </summary>
        private IList<PurchaseItemRequirement> GetRequirementsNotMetForItem(IEnumerable<PurchaseItemRequirement> requirements)
        {
            if (requirements == null)
                return null;

            var requirementsNotMet = requirements.FindAll(x =>
            resUtils.GetValue(x.config) < x.value)
                .ToList();

            if (requirementsNotMet.Count == 0)
                return null;

            return requirementsNotMet;
        }

        private UnlockRequirement ToUnlockRequirement(PurchaseItemRequirement requirement)
        {
            // A requirement without a resource yields a placeholder with no icon, value 0 and the
            // locked label.
            if (requirement.config == null)
            {
                return new UnlockRequirement
                {
                    Icon = null,
                    ResourceType = GameResourceType.Generic,
                    Value = 0,
                    Label = localization["sidebar.details.resourceamount.locked"]
                };
            }

            GameResourceConfig config = requirement.config;

            var icon = config.sprite;

            // For relationship levels, the resource sprite is replaced by the matching character's
            // icon. Romance characters get the generic relationship icon until
            // UnlockRomanceCharacters is reached; other characters get their relationship icon.
            // Each choice falls back to the next path when null, and with no matching character
            // the empty path is passed to the loader.
            if (config.type == GameResourceType.RelationshipLevel)
            {
                var character = characterCollection.GetCharacterByRelationshipResource(config);
                var hasUnlockedRomance = checkpointModel.HasCheckpoint("UnlockRomanceCharacters");
                string iconPath = string.Empty;

                if (character != null && !hasUnlockedRomance && character.IsRomanceCharacter){
                    iconPath = character.relationshipGenericIconPath ?? character.characterRelationshipIconPath;
                } 
                else if (character != null)
                {
                    iconPath = character.characterRelationshipIconPath ?? character.characterQuestSpritePath;
                }

                icon = resourceManager.LoadSpriteFromAtlas(iconPath);
            }

            string label;

            // Each label format receives the required value; resource types without a case get the
            // literal label 0.
            switch (config.type)
            {
                case GameResourceType.RelationshipLevel:
                    label = string.Format(localization["sidebar.details.resourceamount.relationship"], requirement.value);
                    break;
                case GameResourceType.ExperienceLevel:
                    label = string.Format(localization["sidebar.details.resourceamount.reputation"], requirement.value);
                    break;
                case GameResourceType.Generic:
                    label = string.Format(localization["sidebar.details.resourceamount.status"], requirement.value);
                    break;
                default:
                    label = "0";
                    break;
            }

            return new UnlockRequirement
            {
                Icon = icon,
                ResourceType = config.type,
                Value = requirement.value,
                Label = label
            };
        }

        /// <summary>
        /// Soft currency maps to Cash, and any other currency type maps to Diamonds.
        /// </summary>
        private GameResourceConfig GetCurrencyResource(CurrencyType currencyType)
        {
            GameResourceEnum resType = currencyType == CurrencyType.SoftCurrency ?
                GameResourceEnum.Cash : GameResourceEnum.Diamonds;
            return gameResources.GetGameResource(resType);
        }
    }
}
