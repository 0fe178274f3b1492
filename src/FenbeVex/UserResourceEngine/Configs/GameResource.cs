/*
 * A serializable pair of a resource and an amount that can be cast explicitly into a
 * GameResourceTransaction.
 */
using FenbeVex.UserResourceEngine.Models;
using System;

namespace FenbeVex.UserResourceEngine.Configs
{
    [Serializable]
    public class GameResource
    {
        public GameResourceConfig resource;
        public int amount;
        
        public static explicit operator GameResourceTransaction(GameResource res) 
        {
            // A null res throws here, since its fields are read directly.
            return new GameResourceTransaction(res.resource, res.amount);
        }
    }
}
