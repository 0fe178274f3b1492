/*
 * Turns resource enums, types or configs into GameResourceTransaction objects for an amount. The
 * enum and type variants first resolve the config through the resource collection. The amount is
 * then either wrapped in a single transaction or split into several, by single units or by chunks
 * sized as a percentage of the amount.
 */
using System;
using System.Collections.Generic;
using FenbeVex.Enums;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Configs;

namespace FenbeVex.Controllers.Commands.Quests
{
    public static class QuestLogicExtensions
    {
        public static GameResourceTransaction ToTransaction ( this GameResourceEnum resType, IGameResourceCollection gameResources, int amount )
        {
            var res = resType.ResourceEnumToConfig (gameResources);

            return new GameResourceTransaction( res, amount );
        }

        public static List<GameResourceTransaction> ToTransactions( this GameResourceEnum resType, IGameResourceCollection gameResources, int amount )
        {
            var res = resType.ResourceEnumToConfig(gameResources);

            List<GameResourceTransaction> transactions = new List<GameResourceTransaction>();
            // Each unit becomes its own transaction of 1, so amount 3 gives three transactions;
            // zero or a negative amount gives an empty list.
            for (; amount > 0; amount--)
            {
                transactions.Add(new GameResourceTransaction(res, 1));
            }

            return transactions;
        }

        public static List<GameResourceTransaction> ToTransactions( this GameResourceEnum resType, IGameResourceCollection gameResources, int amount, float dividerPercentage )
        {
            var res = resType.ResourceEnumToConfig(gameResources);

            return res.ToTransactions(amount, dividerPercentage);
        }

        public static GameResourceTransaction ToTransaction ( this GameResourceType resType, IGameResourceCollection gameResources, int amount )
        {
            return new GameResourceTransaction( resType.ResourceTypeToConfig(gameResources), amount );
        }

        public static GameResourceConfig ResourceTypeToConfig (this GameResourceType resType, IGameResourceCollection gameResources)
        {
            var res = gameResources.GetGameResource(resType);
            return res;
        }

        public static GameResourceConfig ResourceEnumToConfig (this GameResourceEnum resType, IGameResourceCollection gameResources)
        {
            var res = gameResources.GetGameResource(resType);
            return (res);
        }

        public static GameResourceTransaction ToTransaction(this GameResourceConfig res, int amount)
        {
            return new GameResourceTransaction(res, amount);
        }

        public static List<GameResourceTransaction> ToTransactions(this GameResourceConfig res, int amount, float dividerPercentage)
        {
            var transactions = new List<GameResourceTransaction>();

            // The chunk is the percentage of the amount rounded up. Example: amount 100 at 30
            // percent gives 30, and the loop yields 30, 30, 30 and then 10 once the remainder
            // drops below the chunk.
            int divided = (int)Math.Ceiling(amount / 100.0f * dividerPercentage);

            while (amount > 0)
            {
                transactions.Add(new GameResourceTransaction(res, divided));
                amount = amount - divided;
                // Shrinking the last chunk to the remainder makes the transactions add up exactly
                // to the original amount instead of overshooting it.
                if (amount > 0 && amount < divided)
                {
                    divided = amount;
                }
            }

            return transactions;
        }
    } // END CLASS
} // END NAMESPACE
