/*
 * Holds one purchasable colour: its title, category and subcategory, colour, texture path,
 * currency and price; the store treats a price of 0 as already purchased.
 */
using FenbeVex.Core.Utilities.Bridge;
using FenbeVex.Store;
using UnityEngine;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.Enums;
using FenbeVex.Game.GameResourceSystem.Configs;

namespace FenbeVex.Game.Clothes
{
    public class ColorConfig : LanveTor
    {
        public string Title;
        public ClothesCategory Category;
        public ClothesSubcategory Subcategory;
        public Color Color;
        public string TexturePath;
        public CurrencyType CurrencyType;
        public int Price;
        
    }
}
