/*
 * Confirmation popup for buying a decoration: SetData fills the icons, two reward panels,
 * gear-only career elements and one cost panel. Each button hides the popup and then raises
 * OnDiscard, OnGoBack or OnBuy. An outside call to Hide raises OnDiscard before hiding, so closing
 * by any other route counts as a discard. The handlers call base.Hide so each raises only its own
 * event.
 */
using System;
using FenbeVex.Localization;
using FenbeVex.UI;
using UnityEngine;
using UnityEngine.UI;
using FenbeVex.Utilities;
using FinalTeam =  Hollywood.Configs.Config;

namespace Hollywood.Views.DecorationViews
{
    public class DecorationConfirmView : FenbeVex.UI.PopupView
    {
        [SerializeField] private Button discardButton;
        [SerializeField] private Button goBackButton;
        [SerializeField] private Button buyButton;
        [SerializeField] private Image itemIcon;
        [SerializeField] private Image softCurrencyIcon;
        [SerializeField] private StandardText softCurrencyAmount;
        [SerializeField] private Image hardCurrencyIcon;
        [SerializeField] private StandardText hardCurrencyAmount;
        [SerializeField] private RectTransform softCurrencyPanel;
        [SerializeField] private RectTransform hardCurrencyPanel;
        [SerializeField] private RewardPanelView reward1;
        [SerializeField] private RewardPanelView reward2;
        [SerializeField] private StandardText jobText1;
        [SerializeField] private StandardText jobText2;
        [SerializeField] private Image careerIcon;

        public event Action OnDiscard;
        public event Action OnGoBack;
        public event Action OnBuy;

        public override void Init()
        {
            base.Init();

            discardButton.onClick.AddListener(OnDiscardHandler);
            goBackButton.onClick.AddListener(OnGoBackHandler);
            buyButton.onClick.AddListener(OnBuyHandler);
        }

        public Button BuyButton => buyButton;

        public Button DiscardButton => discardButton;
        
        public Button GoBackButton => goBackButton;

        public void SetData(DecorationConfirmData data)
        {
            // The first argument is false whenever the amount is zero.
            reward1.UpdatePanel(data.reward1Amount != 0, data.reward1Amount, data.reward1TextFormat, data.reward1Sprite);
            reward2.UpdatePanel(data.reward2Amount != 0, data.reward2Amount, data.reward2TextFormat, data.reward2Sprite);

            jobText1.gameObject.SetActive(data.isGearItem);
            jobText2.gameObject.SetActive(data.isGearItem);
            careerIcon.gameObject.SetActive(data.isGearItem);
            // Assigned even when the icon is hidden for non-gear items.
            careerIcon.sprite = data.careerIcon;
            
            itemIcon.sprite = data.itemIcon;

            // Soft cost wins when both are nonzero; when both are zero neither branch runs and the
            // panels keep their earlier active state.
            if (data.softCurrencyCost != 0)
            {
                softCurrencyAmount.text = data.softCurrencyCost.ToString();
                softCurrencyIcon.sprite = data.resourceIcon;

                softCurrencyPanel.gameObject.SetActive(true);
                hardCurrencyPanel.gameObject.SetActive(false);
            }
            else if (data.hardCurrencyCost != 0)
            {
                hardCurrencyAmount.text = data.hardCurrencyCost.ToString();
                hardCurrencyIcon.sprite = data.resourceIcon;

                softCurrencyPanel.gameObject.SetActive(false);
                hardCurrencyPanel.gameObject.SetActive(true);
            }
        }

        public override void Hide()
        {
            OnDiscard.Dispatch();
            
            base.Hide();
        }

        public void OnDiscardHandler()
        {
            // base.Hide skips the override, which would raise OnDiscard a second time.
            base.Hide();

            OnDiscard.Dispatch();
        }

        private void OnGoBackHandler()
        {
            // Using base.Hide keeps OnDiscard from firing on go back.
            base.Hide();
            
            OnGoBack.Dispatch();
        }

        private void OnBuyHandler()
        {
            base.Hide();
            
            OnBuy.Dispatch();
        }
    }
}
