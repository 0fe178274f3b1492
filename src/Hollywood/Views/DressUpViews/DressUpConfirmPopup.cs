/*
 * Confirmation popup for buying clothes, colors, decorations or gifts. Setting Type picks the text
 * keys and whether the close button shows, and the two price setters show a currency panel only
 * for positive amounts. SetData instantiates one DressUpConfirmItem row per data entry and tracks
 * it in dressupConfirmItems; a row's remove button raises CancelConfirmItemClicked, and
 * RemoveConfirmItem then hides that row and closes the popup once none are left. Buy, cancel and
 * close clicks each hide the popup before raising their own event. Init must run before rows are
 * added, since it creates the list.
 */
using System.Collections.Generic;
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.DressUpViews
{
    internal class DressUpConfirmPopup : PopupView
    {
        /// <summary>
        /// Each value selects a set of text keys in UpdateType; the OrLeave values and
        /// BuyDecorations also show the close button.
        /// </summary>
        public enum PopupType
        {
            BuyOne,
            BuyOneOrLeave,
            BuyAllOrLeave,
            BuyDecoration,
            BuyDecorations,
            BuyGift,
            BuyOneGiftOrLeave,
            BuyAllGiftsOrLeave,
        }

        [SerializeField, Header("UI")] private StandardText message;
        [SerializeField] private StandardText title;
        [SerializeField] private Button buyButton;
        [SerializeField] private Button cancelButton;
        [SerializeField] private Button closeButton;

        [SerializeField, Header("Price")] private GameObject softCurrencyPanel;
        [SerializeField] private GameObject hardCurrencyPanel;
        [SerializeField] private StandardText softCurrencyPriceText;
        [SerializeField] private StandardText hardCurrencyPriceText;

        [SerializeField, Header("Clothes and Colors")] private Transform dressUpConfirmItemPanel;
        [SerializeField] private DressUpConfirmItem dressUpConfirmItemTemplate;

        public event System.Action OnBuyButtonClick;
        public event System.Action OnCancelButtonClick;
        public event System.Action OnCloseButtonClick;
        public event System.Action<DressUpConfirmItem> CancelConfirmItemClicked;

        /// <summary>
        /// Holds only the rows still shown; RemoveConfirmItem takes rows out of it and the popup
        /// closes once it is empty.
        /// </summary>
        public IList<DressUpConfirmItem> dressupConfirmItems;

        public int SoftCurrencyPrice
        {
            set
            {
                // The text is written for any value, but the panel shows only above zero; e.g. 0
                // hides it, while 250 shows it with "250".
                softCurrencyPanel.SetActive(value > 0);
                softCurrencyPriceText.text = value.ToString();
            }
        }

        public int HardCurrencyPrice
        {
            set
            {
                // Same rule as SoftCurrencyPrice: the panel shows only for a positive price.
                hardCurrencyPanel.SetActive(value > 0);
                hardCurrencyPriceText.text = value.ToString();
            }
        }

        private PopupType type;

        public PopupType Type
        {
            get => type;
            set
            {
                // Stored before UpdateType runs, since UpdateType reads the Type property.
                type = value;
                UpdateType();
            }
        }

        public override void Init()
        {
            base.Init();

            // Both price panels start hidden until a positive price is set.
            softCurrencyPanel.SetActive(false);
            hardCurrencyPanel.SetActive(false);
            buyButton.onClick.AddListener(OnBuyButtonClickHandler);
            cancelButton.onClick.AddListener(OnCancelButtonClickHandler);
            closeButton.onClick.AddListener(OnCloseButtonClickHandler);

            // The list exists only after Init, so SetData and RemoveConfirmItem rely on Init
            // having run.
            dressupConfirmItems = new List<DressUpConfirmItem>();
        }

        private void UpdateType()
        {
            // Labels are found as the first StandardText under each button, so each button must
            // contain one.
            var buyText = buyButton.GetComponentInChildren<StandardText>();
            var cancelText = cancelButton.GetComponentInChildren<StandardText>();
            var closeText = closeButton.GetComponentInChildren<StandardText>();

            // Close is shown for BuyOneOrLeave, BuyAllOrLeave, BuyOneGiftOrLeave,
            // BuyAllGiftsOrLeave and BuyDecorations, and hidden for BuyOne, BuyDecoration and
            // BuyGift.
            closeButton.gameObject.SetActive(Type == PopupType.BuyAllOrLeave ||
                                             Type == PopupType.BuyOneOrLeave ||
                                             Type == PopupType.BuyOneGiftOrLeave ||
                                             Type == PopupType.BuyAllGiftsOrLeave ||
                                             Type == PopupType.BuyDecorations);

            // Only the gift types set the title; the others leave it as it was, and types whose
            // close button is hidden do not touch its label.
            switch (Type)
            {
                case PopupType.BuyOne:
                    buyText.TextKey = "DressUpConfirmPopup.BuyOne.BuyButton";
                    cancelText.TextKey = "DressUpConfirmPopup.BuyOne.CancelButton";
                    message.TextKey = "DressUpConfirmPopup.Prompt.Item";
                    break;
                case PopupType.BuyOneOrLeave:
                    buyText.TextKey = "DressUpConfirmPopup.BuyOne.BuyButton";
                    cancelText.TextKey = "DressUpConfirmPopup.BuyAll.CancelButton";
                    closeText.TextKey = "DressUpConfirmPopup.BuyAll.CloseButton";
                    message.TextKey = "DressUpConfirmPopup.Prompt.Item";
                    break;
                case PopupType.BuyAllOrLeave:
                    buyText.TextKey = "DressUpConfirmPopup.BuyAll.BuyButton";
                    cancelText.TextKey = "DressUpConfirmPopup.BuyAll.CancelButton";
                    closeText.TextKey = "DressUpConfirmPopup.BuyAll.CloseButton";
                    message.TextKey = "DressUpConfirmPopup.Prompt.Items";
                    break;
                case PopupType.BuyDecoration:
                    buyText.TextKey = "DressUpConfirmPopup.BuyOne.BuyButton";
                    cancelText.TextKey = "DressUpConfirmPopup.BuyOne.CancelButton";
                    message.TextKey = "DecorationsConfirmPopup.Prompt.Item";
                    break;
                case PopupType.BuyDecorations:
                    buyText.TextKey = "DressUpConfirmPopup.BuyOne.BuyButton";
                    cancelText.TextKey = "DressUpConfirmPopup.BuyOne.CancelButton";
                    closeText.TextKey = "DressUpConfirmPopup.BuyAll.CloseButton";
                    message.TextKey = "DecorationConfirmView";
                    break;
                case PopupType.BuyGift:
                    buyText.TextKey = "DressUpConfirmPopup.BuyOne.BuyButton";
                    cancelText.TextKey = "DressUpConfirmPopup.BuyAll.CancelButton";
                    message.TextKey = "DressUpConfirmPopup.Prompt.Gift";
                    title.TextKey = "DressUpConfirmPopup.Title.Gift";
                    break;
                case PopupType.BuyOneGiftOrLeave:
                    buyText.TextKey = "DressUpConfirmPopup.BuyOne.BuyButton";
                    cancelText.TextKey = "DressUpConfirmPopup.BuyAll.CancelButton";
                    closeText.TextKey = "DressUpConfirmPopup.BuyAll.CloseButton";
                    message.TextKey = "DressUpConfirmPopup.Prompt.Gifts";
                    title.TextKey = "DressUpConfirmPopup.Title.Gifts";
                    break;
                case PopupType.BuyAllGiftsOrLeave:
                    buyText.TextKey = "DressUpConfirmPopup.BuyOne.BuyButton";
                    cancelText.TextKey = "DressUpConfirmPopup.BuyAll.CancelButton";
                    closeText.TextKey = "DressUpConfirmPopup.BuyAll.CloseButton";
                    message.TextKey = "DressUpConfirmPopup.Prompt.Gifts";
                    title.TextKey = "DressUpConfirmPopup.Title.Gifts";
                    break;
            }
        }

        private void OnBuyButtonClickHandler()
        {
            // Calls base.Hide, not the override, so a buy does not also raise OnCloseButtonClick.
            base.Hide();
            OnBuyButtonClick.Dispatch();
        }

        private void OnCancelButtonClickHandler()
        {
            base.Hide();
            OnCancelButtonClick.Dispatch();
        }

        private void OnCloseButtonClickHandler()
        {
            // base.Hide is used here so OnCloseButtonClick is raised once, not again through the
            // Hide override.
            base.Hide();
            OnCloseButtonClick.Dispatch();
        }

        public void SetData(DressUpConfirmItemData data)
        {
            if (data == null) return;

            // The template is cloned under the item panel and then activated, so the template
            // itself can stay inactive.
            var confirmItem = Instantiate(dressUpConfirmItemTemplate, dressUpConfirmItemPanel);
            confirmItem.SetData(data);
            confirmItem.gameObject.SetActive(true);
            // The lambda captures this row, so the event reports the exact row whose remove button
            // was pressed.
            confirmItem.RemoveButton.onClick.AddListener(() => { CancelConfirmItemClicked.Dispatch(confirmItem); });
            dressupConfirmItems.Add(confirmItem);
        }

        public void SetData(IList<DressUpConfirmItemData> data)
        {
            if (data == null) return;

            // Same steps as the single-item overload, once per entry; rows are appended after any
            // rows already added.
            foreach (var itemData in data)
            {
                var confirmItem = Instantiate(dressUpConfirmItemTemplate, dressUpConfirmItemPanel);
                
                confirmItem.SetData(itemData);
                confirmItem.gameObject.SetActive(true);
                // confirmItem is declared inside the loop, so each lambda keeps its own row.
                confirmItem.RemoveButton.onClick.AddListener(() => { CancelConfirmItemClicked.Dispatch(confirmItem); });
                dressupConfirmItems.Add(confirmItem);
            }
        }

        public void RemoveConfirmItem(DressUpConfirmItem confirmItem)
        {
            dressupConfirmItems.Remove(confirmItem);
            // The row is deactivated, not destroyed.
            confirmItem.gameObject.SetActive(false);
            HidePopupIfAllItemsRemoved();
        }

        /// <summary>
        /// A generic popup click is treated as pressing buy.
        /// </summary>
        public override void OnClick() => OnBuyButtonClickHandler();
        public override void Hide()
        {
            // Hiding through this override counts as closing, so OnCloseButtonClick is raised
            // before the popup hides.
            OnCloseButtonClick.Dispatch();
            base.Hide();
        }

        private void HidePopupIfAllItemsRemoved()
        {
            // Uses base.Hide, so emptying the list closes the popup without raising
            // OnCloseButtonClick.
            if (dressupConfirmItems.Count == 0) base.Hide();
        }
    }
}
