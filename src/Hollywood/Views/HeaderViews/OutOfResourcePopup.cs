/*
 * A base popup that tells the player they lack energy, cash or diamonds. A caller shows it, then
 * calls InitView with either an enum value or a resource config. Both overloads funnel into
 * SetData, which reads the resource config for the icon, picks the localization keys for header
 * and message, and records resEnum. ShowComplete wires the buttons: wait only hides; buy hides,
 * closes any open store view, sets the store's current resource and opens the store popup.
 * UpdateWidgets rebuilds an energy bar inside energyBarPanel whenever that panel is assigned.
 */
using Hollywood.Configs;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.UI;
using FenbeVex.GameResourceSystem;
using FenbeVex.IoC;
using FenbeVex.Store;
using FenbeVex.UI;
using FenbeVex;
using FenbeVex.Core.UI;
using FenbeVex.Enums;
using FenbeVex.IoC.Events;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.Game.ApplicationModels;
using Hollywood.Views.NavigationSystem;

namespace Hollywood.Views.HeaderViews
{
    public class OutOfResourcePopup : PopupView, IOutOfResourcePopup
    {
        [SerializeField]
        Transform energyBarPanel;

        [SerializeField]
        protected Image icon;

        [SerializeField]
        protected StandardText messageText;

        [Inject]
        IStoreProvider storeProvider;

        [Inject]
        PopUpManager popupManager;

        [Inject]
        IWidgetManager widgetManager;

        [Inject]
        IGameResourceCollection gameResourcesConfig;

        [Inject]
        Assets.Hollywood.Views.ViewUtil viewUtil;

        EnergyBarView energyBarView;

        /// <summary>
        /// Both buttons are wired in ShowComplete and cleared in OnDestroy.
        /// </summary>
        public ExtendedButton buyButton;
        public ExtendedButton waitButton;

        /// <summary>
        /// Set only by SetData and read by BuyClickHandler. Until InitView runs it holds the enum's
        /// default value.
        /// </summary>
        protected GameResourceEnum resEnum;

        int resId;

        FenbeVex.UserResourceEngine.Configs.GameResourceConfig config;

        public void InitView(GameResourceEnum res)
        {
            SetData((int)res);
        }

        public void InitView(FenbeVex.UserResourceEngine.Configs.GameResourceConfig res)
        {
            // The config id is cast to int and compared with (int)GameResourceEnum values in
            // SetData, so config ids and enum values must line up.
            SetData((int)res.id);
        }

        void SetData(int res)
        {
            resId = res;

            // The icon is taken from this config before the switch, so an unsupported id still
            // changes the icon before the exception is thrown.
            config = gameResourcesConfig.GetGameResource(res);

            icon.sprite = config.shopButtonImage;
            // SetNativeSize resizes the Image to the sprite's own pixel size, so each resource
            // icon keeps its dimensions.
            icon.SetNativeSize();
            switch (resId)
            {
                case (int)GameResourceEnum.Energy:
                    headerText.TextKey = "outofpopup.energy.title";
                    messageText.TextKey = "outofpopup.energy.text";
                    this.resEnum = GameResourceEnum.Energy;

                    break;
                case (int)GameResourceEnum.Cash:
                    headerText.TextKey = "outofpopup.cash.title";
                    messageText.TextKey = "outofpopup.cash.text";
                    this.resEnum = GameResourceEnum.Cash;
                    break;
                case (int)GameResourceEnum.Diamonds:
                    headerText.TextKey = "outofpopup.diamonds.title";
                    messageText.TextKey = "outofpopup.diamonds.text";
                    this.resEnum = GameResourceEnum.Diamonds;
                    break;
                // Any other id, for example PlayerImage, throws. Callers may pass only Energy,
                // Cash or Diamonds.
                default:
                    throw new System.Exception("unsupported currency to show 'OutOfXXXPoppup', " + resId);
            }
        }

        public override void UpdateWidgets()
        {
            base.UpdateWidgets();

            if (energyBarPanel != null)
            {
                // Clearing the panel first keeps repeated UpdateWidgets calls from stacking
                // several bars.
                energyBarPanel.RemoveChildren();
                energyBarView = widgetManager.Show<EnergyBarView>(energyBarPanel);
                energyBarView.InitValues();
            }
        }

        public override void EditorUpdateWidgets()
        {
            UpdateWidgets();
            base.UpdateWidgets();
        }

        protected override void ShowComplete()
        {
            base.ShowComplete();

            // Removing before adding keeps handlers from being registered twice when the popup is
            // shown again.
            waitButton.onClick.RemoveListener(WaitClickHandler);
            waitButton.onClick.AddListener(WaitClickHandler);
            buyButton.onClick.RemoveListener(BuyClickHandler);
            buyButton.onClick.AddListener(BuyClickHandler);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // RemoveAllListeners also drops listeners that were added outside this class.
            waitButton.onClick.RemoveAllListeners();
            buyButton.onClick.RemoveAllListeners();
        }

        protected virtual void BuyClickHandler()
        {
            Hide();
            // Any open store view is hidden before the resource is set and the store popup is
            // shown again.
            if (popupManager.IsShown<IStoreView>())
            {
                popupManager.Hide<IStoreView>();
            }

            // Set before ShowStorePopup runs, so the store is opened with this resource already
            // chosen.
            storeProvider.StoreCurrentResource = resEnum;

            viewUtil.ShowStorePopup();
        }

        public override void OnClick()
        {
            base.OnClick();
            // Subclasses that override BuyClickHandler also change what this click does.
            BuyClickHandler();
        }

        private void WaitClickHandler()
        {
            Hide();
        }
    }


}
