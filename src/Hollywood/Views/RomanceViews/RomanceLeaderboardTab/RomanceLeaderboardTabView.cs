/*
 * Hosts a leaderboard tab with five tier toggles (bronze to diamond) and a scrolling list. Init
 * creates its own view model, injects it and hands it this view, then wires each toggle so that
 * only switching a tier on raises that tier's parameterless event. The list is built by appending
 * user rows and reward strips under one content panel in call order. The whole panel is cleared at
 * once and scrolled through SetScroll. OnDestroy removes the toggle listeners and uninitializes
 * the view model, so Init must have run first.
 */
using System;
using System.Collections.Generic;
using Hollywood.Views.Rewards;
using FenbeVex.IoC;
using FenbeVex.RomanceSystem;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.RomanceViews.RomanceLeaderboardTab
{
    public class RomanceLeaderboardTabView : RomancePopupTab, IRomanceTabView, IRomanceLeaderboardTabView
    {
        [SerializeField] ScrollRect scroll;
        [SerializeField] Transform contentPanel;
        [SerializeField] Toggle bronzeToggle;
        [SerializeField] Toggle silverToggle;
        [SerializeField] Toggle goldToggle;
        [SerializeField] Toggle platinumToggle;
        [SerializeField] Toggle diamondToggle;

        [SerializeField] RomanceLeaderboardItemView romanceLeaderboardItemViewPrefab;
        [SerializeField] RewardsWidgetHorizontalStandalone rewardsWidgetHorizontalStandalonePrefab;

        /// <summary>
        /// Owned by this view: created in Init rather than injected, and released by Uninit in
        /// OnDestroy.
        /// </summary>
        RomanceLeaderboardViewModel viewModel;

        Transform IRomanceTabView.transform
        {
            get { return transform; }
        }

        public event Action bronzeToggleEvent;
        public event Action silverToggleEvent;
        public event Action goldToggleEvent;
        public event Action platinumToggleEvent;
        public event Action diamondToggleEvent;

        public override void Init()
        {
            base.Init();

            viewModel = new RomanceLeaderboardViewModel();
            // Injection runs before Init(this) so the view model's dependencies are in place when
            // it first receives the view.
            viewModel.Inject();
            viewModel.Init(this);

            bronzeToggle.onValueChanged.AddListener(BronzeToggleClicked);
            silverToggle.onValueChanged.AddListener(SilverToggleClicked);
            goldToggle.onValueChanged.AddListener(GoldToggleClicked);
            platinumToggle.onValueChanged.AddListener(PlatinumToggleClicked);
            diamondToggle.onValueChanged.AddListener(DiamondToggleClicked);
        }

        protected override void OnDestroy()
        {
            // RemoveAllListeners clears every runtime listener on these toggles, not only the ones
            // Init added.
            bronzeToggle.onValueChanged.RemoveAllListeners();
            silverToggle.onValueChanged.RemoveAllListeners();
            goldToggle.onValueChanged.RemoveAllListeners();
            platinumToggle.onValueChanged.RemoveAllListeners();
            diamondToggle.onValueChanged.RemoveAllListeners();

            viewModel.Uninit();
            base.OnDestroy();
        }

        public void InstantiateUserItem(RomanceLeadeboardUserViewData user)
        {
            // Rows are appended as children of contentPanel, so callers add them in display order;
            // the rank is shown through ToString, e.g. 3 becomes "3".
            RomanceLeaderboardItemView itemView = Instantiate(romanceLeaderboardItemViewPrefab, contentPanel);
            itemView.SetData(user.rank.ToString(), user.userName, user.isPlayer);
        }

        public void InstantiateRewardsItem(IList<GameResourceTransaction> transactions)
        {
            // Shares contentPanel with the user rows, so the strip sits between rows at the point
            // it is added; an empty list yields a strip with no rewards.
            RewardsWidgetHorizontalStandalone item = Instantiate(rewardsWidgetHorizontalStandalonePrefab, contentPanel);

            foreach (GameResourceTransaction transaction in transactions)
            {
                item.AddReward(transaction.Value, transaction.resource, null, string.Empty, false);
            }
        }

        public void SetScroll(float value)
        {
            // Unity's normalized scroll position: 1 is the top of the content and 0 the bottom.
            scroll.verticalNormalizedPosition = value;
        }

        public void ClearContentPanel()
        {
            contentPanel.RemoveChildren();
        }


        public void BronzeToggleClicked(bool value)
        {
            // Turning a toggle off dispatches nothing, so only the tier being switched on raises
            // its event.
            if (value)
            {
                bronzeToggle.isOn = value;
                bronzeToggleEvent.Dispatch();
            }
        }

        public void SilverToggleClicked(bool value)
        {
            if (value)
            {
                silverToggle.isOn = value;
                silverToggleEvent.Dispatch();
            }
        }

        public void GoldToggleClicked(bool value)
        {
            if (value)
            {
                goldToggle.isOn = value;
                goldToggleEvent.Dispatch();
            }
        }

        public void PlatinumToggleClicked(bool value)
        {
            if (value)
            {
                platinumToggle.isOn = value;
                platinumToggleEvent.Dispatch();
            }
        }

        public void DiamondToggleClicked(bool value)
        {
            if (value)
            {
                diamondToggle.isOn = value;
                diamondToggleEvent.Dispatch();
            }
        }
    }
}
