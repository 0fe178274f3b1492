/*
 * List row for one clothes store item. Assigning data through SetData or Item redraws the row from
 * the store item's lock, purchase, requirement, price, status bonus and new-unlock flags, plus the
 * worn and removable flags. The OnClick and OnDropButtonClick events pass handlers straight to the
 * row's own Button and its drop button, and ResetItem strips every listener from both.
 */
using FenbeVex.Controls.ListView;
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Hollywood.Views.DressUpViews
{
    public class DressUpContentButton : MZListViewItem<DressUpStoreItem>
    {
        [SerializeField, Header("Price")] private StandardText priceText;
        [SerializeField] private Image priceImage;
        [SerializeField] private GameObject pricePanel; 

        [SerializeField, Header("State")] private Button dropItemButton;
        [SerializeField] private GameObject buyRibbon;
        [SerializeField] private GameObject outline;

        [SerializeField, Header("Lock")] private GameObject lockedPanel;
        [SerializeField] private GameObject lockedIcon;
        [SerializeField] private Image resourceIcon;
        [SerializeField] private StandardText resourceText;

        [SerializeField, Header("Item")] private Image itemImage;

        [SerializeField, Header("Reward")] private GameObject statusPanel;
        [SerializeField] private StandardText statusAmountText;
        
        [SerializeField, Header("Pin")] private Image highlightPin; 

        /// <summary>
        /// The accessors forward subscribers to the UnityEvent, so removing one requires the same
        /// delegate instance that was added.
        /// </summary>
        public event UnityAction OnDropButtonClick
        {
            add => dropItemButton.onClick.AddListener(value);
            remove => dropItemButton.onClick.RemoveListener(value);
        }
        
        public event UnityAction OnClick
        {
            add => thisButton.onClick.AddListener(value);
            remove => thisButton.onClick.RemoveListener(value);
        }
        
        private DressUpStoreItem item;

        private bool newUnlockedItem;
        
        public DressUpStoreItem Item
        {
            get => item;
            set
            {
                item = value;
                UpdateView();
            }
        }

        public override void SetData(DressUpStoreItem data)
        {
            item = data;
            UpdateView();
        }

        public override void ResetItem()
        {
            var button = this.As<Button>();
            // Removes all listeners, including ones not added through OnClick or
            // OnDropButtonClick.
            dropItemButton.onClick.RemoveAllListeners();
            button.onClick.RemoveAllListeners();
        }

        private Button thisButton => this.As<Button>();

        private void UpdateView()
        {
            var storeItem = item.StoreItem;
            
            // A locked item cannot be clicked but is still drawn.
            thisButton.interactable = !storeItem.Locked;

            // Without a requirement the resource icon and text keep whatever they showed before.
            if (storeItem.Requirement != null)
            {
                resourceIcon.gameObject.SetActive(storeItem.Requirement.Icon != null);
                resourceIcon.sprite = storeItem.Requirement.Icon;
                resourceText.text = storeItem.Requirement.Label;
            }

            priceImage.sprite = item.StoreItem.CurrencyIcon;
            outline.SetActive(item.IsWorn);
            lockedIcon.SetActive(storeItem.Locked);
            lockedPanel.SetActive(storeItem.Locked);
            // E.g. an unpurchased worn item shows the buy ribbon and the price; a locked
            // unpurchased one hides the price and shows the lock; a purchased one hides ribbon,
            // price and status.
            buyRibbon.SetActive(!storeItem.Purchased && item.IsWorn);
            pricePanel.SetActive(!storeItem.Purchased && !storeItem.Locked);
            statusPanel.SetActive(!storeItem.Purchased && item.StoreItem.showStatus);
            dropItemButton.gameObject.SetActive(item.CanBeRemoved);

            itemImage.sprite = storeItem.Thumbnail;
            // Resizes the image to the new thumbnail's pixel size.
            itemImage.SetNativeSize();

            priceText.text = storeItem.Price.ToString();
            // The bonus is shown with a plus sign, e.g. 20 becomes "+20".
            statusAmountText.text = "+" + storeItem.StatusBonus.ToString();

            // In this file the new-unlock flag only drives the highlight pin.
            newUnlockedItem = storeItem.NewUnlockedItem;
            highlightPin.gameObject.SetActive(newUnlockedItem);
        }
    }
}
