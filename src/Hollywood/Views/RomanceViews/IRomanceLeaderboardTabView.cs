/*
 * Declares the romance leaderboard tab. It has tier toggle events and handlers, scroll control,
 * clearing the content panel, and adding user rows or reward items built from resource
 * transactions.
 */
using System;
using System.Collections.Generic;
using FenbeVex.RomanceSystem;
using FenbeVex.UserResourceEngine.Models;
using UnityEngine;

namespace Hollywood.Views.RomanceViews
{
    public interface IRomanceLeaderboardTabView : IRomanceTabView
    {
        /// <summary>
        /// One event for each of the five tiers, matching the five ToggleClicked methods that take
        /// the toggle's bool value.
        /// </summary>
        event Action bronzeToggleEvent;
        event Action silverToggleEvent;
        event Action goldToggleEvent;
        event Action platinumToggleEvent;
        event Action diamondToggleEvent;
        void SetScroll(float value);
        void ClearContentPanel();
        void InstantiateUserItem(RomanceLeadeboardUserViewData user);
        void InstantiateRewardsItem(IList<GameResourceTransaction> transactions);
        void BronzeToggleClicked(bool value);
        void SilverToggleClicked(bool value);
        void GoldToggleClicked(bool value);
        void PlatinumToggleClicked(bool value);
        void DiamondToggleClicked(bool value);
    }
}
