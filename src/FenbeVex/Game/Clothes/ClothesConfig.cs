/*
 * Holds the config data for one clothing item and a small serializable blend-shape weight pair. It
 * also provides extensions that total prices per currency, build a negative buy transaction for
 * one item, and total the status bonuses of a set of items.
 */
using System;
using System.Collections.Generic;
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.Core.Utilities.Bridge;
using FenbeVex.Enums;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.Store;
using FenbeVex.UserResourceEngine.Models;
using Newtonsoft.Json;
using UnityEngine;


namespace FenbeVex.Game.Clothes
{
    /// <summary>
    /// A named blend-shape weight; a config item can carry several of these.
    /// </summary>
    [Serializable]
    public class BlendShapeWeight
    {
        public string name;
        public int weight;
    }

    public class ClothesConfig : LanveTor
    {
        #region Fields

        public int SortOrder;
        public string Title;
        /// <summary>
        /// Bit flags: one item can occupy several slots, which callers test with bitwise AND.
        /// </summary>
        public ClothesSlot Slots;
        public ClothesCategory Category;
        public ClothesSubcategory Subcategory;
        public string BuyAnimation;
        /// <summary>
        /// Excluded from JSON; the sprite is not part of the serialized data.
        /// </summary>
        [JsonIgnore] public Sprite Thumbnail;
        public string GameObjectName;
        public int sortingOrder;
        public string CustomTexture;
        public BlendShapeWeight[] BlendShapesWeight;
        public CurrencyType CurrencyType;
        public int Price;
        public int StatusBonus;
        public PurchaseItemRequirement[] requirements;
        /// <summary>
        /// Defaults to true unless the config data sets it.
        /// </summary>
        public bool isNPC = true;


        #endregion

        #region properties

        /// <summary>
        /// Read-only alias for name, kept out of JSON.
        /// </summary>
        [JsonIgnore]
        public string id
        {
            get { return name; }
        }

        #endregion
    }

    public class TotalClothesPrice
    {
        public int SoftCurrency;
        public int HardCurrency;
    }

    public static class ClothesConfigExtension
    {
        /// <summary>
        /// Only soft and hard currency prices are summed; items with any other currency type add
        /// nothing. Example: a soft item at 100 and a hard item at 5 give SoftCurrency 100 and
        /// HardCurrency 5.
        /// </summary>
        public static TotalClothesPrice GetTotalPrice(this IEnumerable<ClothesConfig> clothesConfigs)
        {
            var totalSoftCurrency = 0;
            var totalHardCurrency = 0;
            foreach (var clothesConfig in clothesConfigs)
            {
                if (clothesConfig.CurrencyType == CurrencyType.SoftCurrency)
                {
                    totalSoftCurrency += clothesConfig.Price;
                }
                else if (clothesConfig.CurrencyType == CurrencyType.HardCurrency)
                {
                    totalHardCurrency += clothesConfig.Price;
                }
            }
            return new TotalClothesPrice
            {
                SoftCurrency = totalSoftCurrency,
                HardCurrency = totalHardCurrency
            };
        }

        /// <summary>
        /// Returns a negative Cash or Diamonds transaction for the price; for any other currency it
        /// logs an error and returns null.
        /// </summary>
        public static GameResourceTransaction GetBuyTransaction(this ClothesConfig clothesConfig, IGameResourceCollection gameResourceCollection)
        {
            GameResourceTransaction transaction = null;
            if (clothesConfig.CurrencyType == CurrencyType.SoftCurrency)
            {
                transaction = GameResourceEnum.Cash.ToTransaction(gameResourceCollection, -clothesConfig.Price);
            }
            else if (clothesConfig.CurrencyType == CurrencyType.HardCurrency)
            {
                transaction = GameResourceEnum.Diamonds.ToTransaction(gameResourceCollection, -clothesConfig.Price);
            }
            else
            {
                Debug.LogError("unsupported currency type, implement a new one if needed");
            }
            return transaction;
        }

        /// <summary>
        /// Sums StatusBonus across all the items, whatever their currency.
        /// </summary>
        public static int GetTotalStatus(this IEnumerable<ClothesConfig> clothesConfigs)
        {
            var totalClothesStatus = 0;
            foreach (var clothesConfig in clothesConfigs)
            {
                totalClothesStatus += clothesConfig.StatusBonus;
            }
            return totalClothesStatus;
        }
    }
}
