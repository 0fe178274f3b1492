/*
 * Swatch for a store color: setting Item redraws it from the color's purchase state, worn flag,
 * currency icon, price and color.
 */
using FenbeVex.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.DressUpViews
{
    internal class ColorButton : MonoBehaviour
    {
        [SerializeField] private GameObject ribbon;
        [SerializeField] private GameObject plusIcon;
        [SerializeField] private StandardText priceText;
        [SerializeField] private Image background;
        [SerializeField] private Image icon;
        [SerializeField] private GameObject stroke;

        private DressUpStoreColor item;

        public DressUpStoreColor Item
        {
            get => item;
            set
            {
                item = value;
                UpdateView();
            }
        }

        private void UpdateView()
        {
            // An unpurchased color shows both the ribbon and the plus icon; a purchased one hides
            // both.
            var hasNotBeenPurchased = !item.StoreColor.Purchased;

            icon.sprite = item.StoreColor.CurrencyIcon;

            ribbon.SetActive(hasNotBeenPurchased);
            plusIcon.SetActive(hasNotBeenPurchased);
            // The stroke marks the color currently worn, whether or not it has been purchased.
            stroke.SetActive(item.IsWorn);

            priceText.text = item.StoreColor.Config.Price.ToString();
            background.color = item.StoreColor.Config.Color;
        }
    }
}
