/*
 * Data bag and row view for one entry in the purchase confirmation list. SetData copies the
 * configs onto the view, fills the sprites, color and reward text, and switches the color panel,
 * status panel and remove button on or off from the data's flags.
 */
using FenbeVex.UI;
using UnityEngine;
using UnityEngine.UI;
using FenbeVex.Game.Clothes;

namespace Hollywood.Views.DressUpViews
{
    public class DressUpConfirmItemData
    {
        public ClothesConfig clothesConfig;
        public ColorConfig colorConfig;
        public Sprite DressUpItemImage;
        public Color DressUpItemColor;
        public Sprite ResourceIcon;
        public string ResourceValue;
        public bool removeButtonActive;
        public bool colorPanelActive;
        public bool statusPanelActive;
    }

    public class DressUpConfirmItem : UIView
    {
        [SerializeField] private Image itemThumbnail;
        [SerializeField] private Image itemColor;
        [SerializeField] private Transform statusPanel;
        [SerializeField] private Image resourceIcon;
        [SerializeField] private StandardText resourceAmount;
        [SerializeField] private Button removeButton;
        [SerializeField] private Transform colorPanel;

        /// <summary>
        /// Public so code that receives this row, such as a remove-click handler, can read which
        /// clothes and color it stands for.
        /// </summary>
        public ClothesConfig clothesConfig;
        public ColorConfig colorConfig;

        public void SetData(DressUpConfirmItemData data)
        {
            // A null argument leaves the row exactly as it was.
            if (data == null) return;

            clothesConfig = data.clothesConfig;
            colorConfig = data.colorConfig;
            itemThumbnail.sprite = data.DressUpItemImage;
            colorPanel.gameObject.SetActive(data.colorPanelActive);
            itemColor.color = data.DressUpItemColor;

            statusPanel.gameObject.SetActive(data.statusPanelActive);
            resourceIcon.sprite = data.ResourceIcon;
            // The value is shown with a plus sign, e.g. "15" becomes "+15".
            resourceAmount.text = "+" + data.ResourceValue;
            removeButton.gameObject.SetActive(data.removeButtonActive);
        }

        public Button RemoveButton => removeButton;
    }
}
