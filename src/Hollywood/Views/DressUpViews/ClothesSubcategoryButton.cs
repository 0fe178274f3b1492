/*
 * Subcategory button that sets its text key and ClothesSubcategory, takes its selection handler,
 * and can show a highlight pin that hides once the button is selected.
 */
using System;
using FenbeVex.UI;
using FenbeVex.Game.Clothes;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.DressUpViews
{
    internal class ClothesSubcategoryButton : ClothesCategoryBaseButton<ClothesSubcategory>
    {
        [SerializeField] private StandardText text;
        [SerializeField] private Image highlightPin;
        
        public void SetData(string value, ClothesSubcategory subcategory, Action<ClothesCategoryBaseButton<ClothesSubcategory>, bool> onSelected, bool pinState = false)
        {
            text.TextKey = value;
            Category = subcategory;

            SetData(onSelected);
            if (highlightPin != null)
            {
                highlightPin.gameObject.SetActive(pinState);
                // Added after SetData(onSelected), because that call replaces the whole handler
                // list and would drop this handler.
                OnSelected += (x, y) =>
                {
                    highlightPin.gameObject.SetActive(false);
                };
            }
        }
    }
}
