/*
 * Treats colour configs as purchases. It totals a set of colours per currency and turns one colour
 * into a game-resource transaction that deducts its price. Both methods branch on soft and hard
 * currency only.
 */
using System.Collections.Generic;
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.Enums;
using FenbeVex.Game.Clothes;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.Store;
using FenbeVex.UserResourceEngine.Models;
using UnityEngine;

namespace FenbeVex.Game.Clothes
{
    public static class ColorConfigExtension
    {
        /// <summary>
        /// Sums prices into separate soft and hard totals. Other currency types add nothing, and an
        /// empty input gives zero for both. For example, soft 30, soft 20 and hard 5 give 50 soft
        /// and 5 hard.
        /// </summary>
        public static TotalClothesPrice GetTotalPrice(this IEnumerable<ColorConfig> items)
        {
            int softCurrency = 0;
            int hardCurrency = 0;
            foreach (var item in items)
            {
                if (item.CurrencyType == CurrencyType.SoftCurrency)
                {
                    softCurrency += item.Price;
                }
                else if (item.CurrencyType == CurrencyType.HardCurrency)
                {
                    hardCurrency += item.Price;
                }
            }

            return new TotalClothesPrice
            {
                SoftCurrency = softCurrency,
                HardCurrency = hardCurrency
            };
        }

        /// <summary>
        /// The amount is the negated price, so a soft price of 30 becomes a Cash transaction of
        /// -30. Any other currency logs an error and returns null, which callers must handle.
        /// </summary>
        public static GameResourceTransaction GetBuyTransaction(this ColorConfig clothesConfig, 
            IGameResourceCollection gameResourceCollection)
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
    }
}
