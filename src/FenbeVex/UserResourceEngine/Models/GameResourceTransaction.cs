/*
 * Serializable transaction that pairs a resource config with a signed amount. Negative amounts
 * take from the player and positive ones give.
 */
using System;
using FenbeVex.UserResourceEngine.Configs;
using UnityEngine;

namespace FenbeVex.UserResourceEngine.Models
{
    [Serializable]
    public sealed class GameResourceTransaction : BaseGameTransaction
    {
        [Tooltip("the linked resource to get the id (just drag a GameResourceConfig or choose one in the selector)")]
        public GameResourceConfig resource;
        [Tooltip("the min value (can be negative to reduce from player resource like -2 engery or -40 cash)")]
        public int minValue;
        
        /// <summary>
        /// Leaves resource null and minValue 0.
        /// </summary>
        public GameResourceTransaction()
        {
            
        }

        public GameResourceTransaction(GameResourceConfig config, int value)
        {
            resource = config;
            minValue = value;
        }

        public int Value
        {
            get
            {
                // Value returns minValue unchanged, sign included.
                return minValue;
            }
        }
        
        public int AbsValue
        {
            get
            {
                // The magnitude without the sign, so -40 gives 40.
                return Mathf.Abs(minValue);
            }
        }
    }
}
