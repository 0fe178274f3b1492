/*
 * Holds one store product's configuration: currency and price, per-platform store ids, discount
 * and special-offer settings, the resources, locations and player image items it grants, and
 * requirements. Its methods derive a currency price label, a list of grant transactions, an MD5
 * state hash used to track whether an offer was seen, and a region check. Several accessors read
 * only the Android variant of a per-platform setting.
 */
using Newtonsoft.Json;
using FenbeVex.UserResourceEngine.Models;
using UnityEngine;
using FenbeVex.Core.Utilities.Bridge;
using System.Security.Cryptography;
using FenbeVex.Utilities;
using FenbeVex.Configs;
using FenbeVex.Core.Store.Prices;
using FenbeVex.LanguageSystem;

namespace FenbeVex.Store
{
    public class PurchaseItem : LanveTor
    {
        [HideInInspector]public CurrencyType currencyType;
        
        // Romance
        [Header("Romance Unique Furniture")]
        public bool isUniqueFurniture;
        public CharacterConfig weddingCharacter;

        [HideInInspector]public int price;
        
        [Header("Dscounts")]
        public int discountPriceIos, 
            discountPriceAndroid;

        // stuff
        public bool hidden;
        public bool bestOffer;
        public bool energyTutorial;

        public string[] onlyAvailableIn;

        // resources
        public GameResourceTransaction[] resources;

        // discounts
        public bool discountActiveIos;
        public GameResourceTransaction[] discountResourcesIos;
        public bool discountActiveAndroid;
        public GameResourceTransaction[] discountResourcesAndroid;

        public GameLocationTransaction[] locations;
        public GamePlayerImageItemTransaction[] playerImageItems;

        // requirements
        public PurchaseItemRequirement[] requirements;

        [HideInInspector][JsonIgnore] public Sprite icon;
        [HideInInspector][JsonIgnore] public Sprite bigIcon;

        [HideInInspector] public string itemName;
        [HideInInspector] public string description;
        [HideInInspector] public string itemType;
        [HideInInspector] public string typeDescription;

        [HideInInspector] public string purchaseId;

        [HideInInspector] public string appStoreItemId;
        [HideInInspector] public string googlePlayItemId;

        [HideInInspector] public bool specialOfferActiveIos;
        [HideInInspector] public bool specialOfferActiveAndroid;
        [HideInInspector] public int specialOfferExpirationTimestampSecIos;
        [HideInInspector] public int specialOfferExpirationTimestampSecAndroid;

        [HideInInspector]
        public int cooldownMS;

        /// <returns>Returns appropriate price label for this purchase.</returns>
        internal string GetPriceLabel(PurchaseItem purchaseItem, IPriceModel priceModel, Language currentLanguage, ILogger logger)
        {
            // Advertisement items get a fixed label without asking the price model. Hard and soft
            // currencies give "<price> <name>"; for example, a price of 50 in HardCurrency gives
            // "50 Diamonds".
            if (currencyType == CurrencyType.Advertisement)
                return "Watch ad";

            var price = priceModel.GetPrice(purchaseItem);
            var currencyLabel = GetCurrencyLabel(priceModel, currentLanguage, logger);

            if (currencyType == CurrencyType.HardCurrency || currencyType == CurrencyType.SoftCurrency)
            {
                return string.Format("{0} {1}", price, currencyLabel);
            }

            // For real money, a price of 4.99 with the symbol "€" gives "4.99 €"; when the label
            // is empty, only the price text is returned.
            if (currencyLabel.Length > 0)
            {
                return string.Format("{0} {1}", price, currencyLabel);
            }

            return price.ToString();
        }

        public string GetProductId()
        {
            return googlePlayItemId;
        }

        public GameResourceTransaction[] GetResources()
        {
            return discountResourcesAndroid;
        }

        public bool IsDiscountActive()
        {
            return discountActiveAndroid;
        }

        public bool IsSpecialOfferActive()
        {
            return specialOfferActiveAndroid;
        }

        public bool IsPlayerImageItem => playerImageItems.Length > 0;
        public bool IsLocationItem => locations.Length > 0;
        public bool IsResourceItem => resources.Length > 0;

        private string GetCurrencyLabel(IPriceModel priceModel, Language currentLanguage, ILogger logger)
        {
            string currency = string.Empty;

            try
            {
                if (currencyType == CurrencyType.RealMoney)
                {
                    // A current language with a non-zero id supplies its own symbol. Otherwise the
                    // price model's currency code is looked up in CurrencyTools, and the raw code
                    // is kept if no symbol is found.
                    if (currentLanguage != null && currentLanguage.id != 0)
                    {
                        currency = currentLanguage.currencySymbol;
                    }
                    else
                    {
                        currency = priceModel.GetCurrency(this);

                        string symbol;
                        if (CurrencyTools.TryGetCurrencySymbol(currency, out symbol))
                        {
                            currency = symbol;
                        }
                    }
                }
                else if (currencyType == CurrencyType.HardCurrency)
                {
                    currency = "Diamonds";
                }
                else if (currencyType == CurrencyType.SoftCurrency)
                {
                    currency = "Bucks";
                }
            }
            catch (System.Exception e)
            {
                // Errors are logged, not rethrown, and currency keeps its last value: a throw in
                // GetCurrency leaves it empty, and a throw in the symbol lookup leaves the code.
                string message = string.Format("error while getting currency for item {0}. error: {1}", itemName, e.Message);
                logger.LogWarning(GetType().Name, message);
            }
            return currency;
        }

        public BaseGameTransaction[] ToTransactions()
        {
            // Lists resources, then locations, then playerImageItems; all three arrays must be
            // non-null, since the List constructor and AddRange throw on null.
            var transactions = new System.Collections.Generic.List<BaseGameTransaction>(resources);
            transactions.AddRange(locations);
            transactions.AddRange(playerImageItems);
            return transactions.ToArray();
        }

        public string StateHash
        {
            get
            {
                // Builds "{purchaseId}_{currencyType}_{price}_{iOS timestamp}" and hashes it with
                // a new MD5 instance on each access. The result is 32 uppercase hex characters,
                // with the dashes from BitConverter removed. Equal fields always give an equal
                // hash.
                var md5 = MD5.Create();
                string str = $"{purchaseId}_{currencyType}_{price}_{specialOfferExpirationTimestampSecIos}";
                var hash = md5.ComputeHash(str.GetBytes());
                return System.BitConverter.ToString(hash).Replace("-", string.Empty);
            }
        }

        /// <summary>
        /// A null or empty list means the item is available everywhere; otherwise it is available
        /// only when regionCode is in onlyAvailableIn.
        /// </summary>
        public bool AvailableInCurrentCountry(string regionCode) =>
            onlyAvailableIn == null || onlyAvailableIn.Length == 0 || onlyAvailableIn.Contains(regionCode);
    }
}
