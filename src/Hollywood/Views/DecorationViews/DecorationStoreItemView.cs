/*
 * Draws one decoration shop entry as a button. SetData and the Item setter both store the entry
 * and call UpdateView, which sets price, lock state, outline, buy ribbon, reward panels and the
 * new-item pin from it. The two click events forward to the listeners of the underlying Unity
 * buttons, and ResetItem strips all of those listeners.
 */
using FenbeVex.Configs;
using FenbeVex.Controls.ListView;
using FenbeVex.Game.PlayerImageSystem;
using FenbeVex.Game.PlayerImageSystem.Models;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.DecorationViews
{
    public class DecorationStoreItemView : MZListViewItem<DecorationStoreItem>
    {
        public event UnityEngine.Events.UnityAction OnDropButtonClick
        {
            // Removal only succeeds with the same delegate instance that was added.
            add => dropItemButton.onClick.AddListener(value);
            remove => dropItemButton.onClick.RemoveListener(value);
        }

        public event UnityEngine.Events.UnityAction OnClick
        {
            add => thisButton.onClick.AddListener(value);
            remove => thisButton.onClick.RemoveListener(value);
        }


        [Header("Price")]
        [SerializeField] private StandardText priceText;
        [SerializeField] private Image priceImage;
        [SerializeField] private GameObject pricePanel;

        [Header("State")]
        [SerializeField] private Button dropItemButton;
        [SerializeField] public GameObject buyRibbon;
        [SerializeField] private GameObject outline;

        [Header("Lock")]
        [SerializeField] private GameObject lockedPanel;
        [SerializeField] private GameObject lockedIcon;
        [SerializeField] private Image resourceIcon;
        [SerializeField] private StandardText resourceText;

        [Header("Item")]
        [SerializeField] private Image itemImage;

        [Header("Reward")]
        [SerializeField] private RewardPanelView rewardPanel1;
        [SerializeField] private RewardPanelView rewardPanel2;
        
        [SerializeField][Header("Pin")]
        private Image highlightPin;
        
        public DecorationStoreItem Item
        {
            get => item;
            set
            {
                item = value;
                UpdateView();
            }
        }

        public override void SetData(DecorationStoreItem data)
        {
            item = data;
            UpdateView();
        }

        public override void ResetItem()
        {
            // Clears every listener on both buttons, including ones added through OnClick and
            // OnDropButtonClick.
            var button = this.As<Button>();
            dropItemButton.onClick.RemoveAllListeners();
            button.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// Looked up on each access rather than cached.
        /// </summary>
        private Button thisButton => this.As<Button>();

        private DecorationStoreItem item;
        private bool newUnlockedItem;

        private void UpdateView()
        {
            var config = item.StoreItem;

            // Locked entries cannot be clicked at all.
            thisButton.interactable = !config.Locked;

            // Without a requirement, the requirement icon and label keep whatever they showed
            // before.
            if (config.Requirement != null)
            {
                resourceIcon.gameObject.SetActive(config.Requirement.Icon != null);
                resourceIcon.sprite = config.Requirement.Icon;
                resourceText.text = config.Requirement.Label;
            }

            priceImage.sprite = item.StoreItem.CurrencyIcon;

            outline.SetActive(item.IsWorn);

            lockedIcon.SetActive(config.Locked);
            lockedPanel.SetActive(config.Locked);

            // The buy ribbon shows only for a worn item that is not yet bought, meaning a preview.
            // The price stays hidden once the item is bought or while it is locked.
            buyRibbon.SetActive(!config.Purchased && item.IsWorn);
            pricePanel.SetActive(!config.Purchased && !config.Locked);

            // Gear entries show only the career icon with the amount text hidden. Other entries
            // show the status bonus until the item is bought. The second panel is hidden in both
            // cases.
            if (config.ItemConfig.IsGearItem())
            {
                rewardPanel1.UpdatePanel(true, config.CareerIcon);
                rewardPanel2.UpdatePanel(false, 0, RewardPanelView.FORMAT);
            }
            else
            {
                rewardPanel1.UpdatePanel(!config.Purchased, config.StatusBonus, RewardPanelView.FORMAT, config.StatusIcon);
                rewardPanel2.UpdatePanel(false, 0, RewardPanelView.FORMAT);
            }

            itemImage.sprite = config.Thumbnail;
            priceText.text = config.Price.ToString();
            
            newUnlockedItem = config.NewUnlockedItem;
            // The highlight pin follows the new-unlock flag.
            highlightPin.gameObject.SetActive(newUnlockedItem);
        }
    }
}
