/*
 * Drives a romance leaderboard tab. Init subscribes to the view's five tier toggle events and
 * clicks the toggle for the player's current tier, and each toggle handler rebuilds the content
 * panel through ShowLeaderboard. ShowLeaderboard lists the configured users of a tier in config
 * order, inserts the player only into their own tier, renumbers the ranks, and adds a reward item
 * under each rank whose reward has no checkpoint yet. Uninit removes the same handlers, so it
 * needs Init to have run first.
 */
using System.Collections;
using System.Collections.Generic;
using Hollywood.Views.RomanceViews;
using FenbeVex.CheckpointSystem;
using FenbeVex.Game.RelationshipSystem;
using FenbeVex.IoC;
using FenbeVex.Utilities;

namespace FenbeVex.RomanceSystem
{
    public class RomanceLeaderboardViewModel : Injectable
    {
        [Inject]
        private IRomanceModel romanceModel;

        [Inject]
        private UserSystem.UserDataModel userDataModel;

        [Inject]
        private ICheckpointModel checkpoints;

        /// <summary>
        /// Set by Init and used by every handler and by Uninit; it stays null until Init runs.
        /// </summary>
        private IRomanceLeaderboardTabView view;

        public void Init(IRomanceLeaderboardTabView view)
        {
            this.view = view;
            view.bronzeToggleEvent += BronzeToggleEventHandler;
            view.silverToggleEvent += SilverToggleEventHandler;
            view.goldToggleEvent += GoldToggleEventHandler;
            view.platinumToggleEvent += PlatinumToggleEventHandler;
            view.diamondToggleEvent += DiamondToggleEventHandler;

            // Any tier value outside these five cases clicks no toggle.
            switch (romanceModel.LeaderboardTier)
            {
                case RomanceLeaderboardTier.Bronze:
                    view.BronzeToggleClicked(true);
                    break;
                case RomanceLeaderboardTier.Silver:
                    view.SilverToggleClicked(true);
                    break;
                case RomanceLeaderboardTier.Gold:
                    view.GoldToggleClicked(true);
                    break;
                case RomanceLeaderboardTier.Platinum:
                    view.PlatinumToggleClicked(true);
                    break;
                case RomanceLeaderboardTier.Diamond:
                    view.DiamondToggleClicked(true);
                    break;
            }
        }

        public void Uninit()
        {
            view.bronzeToggleEvent -= BronzeToggleEventHandler;
            view.silverToggleEvent -= SilverToggleEventHandler;
            view.goldToggleEvent -= GoldToggleEventHandler;
            view.platinumToggleEvent -= PlatinumToggleEventHandler;
            view.diamondToggleEvent -= DiamondToggleEventHandler;
        }

        private void BronzeToggleEventHandler()
        {
            ShowLeaderboard(RomanceLeaderboardTier.Bronze);
        }

        private void SilverToggleEventHandler()
        {
            ShowLeaderboard(RomanceLeaderboardTier.Silver);
        }

        private void GoldToggleEventHandler()
        {
            ShowLeaderboard(RomanceLeaderboardTier.Gold);
        }

        private void PlatinumToggleEventHandler()
        {
            ShowLeaderboard(RomanceLeaderboardTier.Platinum);
        }

        private void DiamondToggleEventHandler()
        {
            ShowLeaderboard(RomanceLeaderboardTier.Diamond);
        }

        private void ShowLeaderboard(RomanceLeaderboardTier tier)
        {
            // Clears earlier items first, since each toggle press rebuilds the whole list.
            view.ClearContentPanel();

            RomanceLeaderboardTierConfig tierConfig = romanceModel.GetLeaderboardTierConfig(tier);
            RomanceLeaderboardUserConfig[] users = tierConfig.users;
            RomanceLeaderboardViewData viewData = new RomanceLeaderboardViewData();
            viewData.users = new List<RomanceLeadeboardUserViewData>();

            int length = users.Length;
            // Stays 1 for any tier other than the player's own, because the scroll is only
            // recomputed in the player branch below.
            float scrollValue = 1;

            for (int i = 0; i < length; i++)
            {
                // Configured users are ranked 1-based in their array order, so index 0 becomes
                // rank 1.
                int rank = i + 1;
                RomanceLeaderboardUserConfig user = users[i];
                RomanceLeadeboardUserViewData userViewData = new RomanceLeadeboardUserViewData
                {
                    rank = rank,
                    userName = user.userName
                };

                viewData.users.Add(userViewData);
            }

            if (tier == romanceModel.LeaderboardTier)
            {
                string userName = userDataModel.PlayerName;
                if (string.IsNullOrEmpty(userName))
                {
                    userName = "PLAYERNAME";
                }

                // A stored rank of 0 places the player after all configured users: with 10 users
                // the player gets rank 11.
                int rank = romanceModel.LeaderboardRank == 0 ? length + 1 : romanceModel.LeaderboardRank;
                RomanceLeadeboardUserViewData userViewData = new RomanceLeadeboardUserViewData
                {
                    rank = rank,
                    userName = userName,
                    isPlayer = true
                };

                viewData.users.Add(userViewData);

                var rankRatio = (float)rank / (float)length;
                var step = 1f / length;

                // With 10 users and rank 3, the ratio is 0.3 and the step 0.1, so the scroll is 1
                // - 0.3 + 0.1 = 0.8; an unranked player at rank 11 gets 1 - 1.1 + 0.1 = 0.
                scrollValue = 1f - rankRatio + step;
            }

            viewData.users.CustomOrderBy(x => x.rank);

            // Renumbers by list position, so when the player shares a rank with a configured user
            // the two end up on distinct consecutive ranks.
            for (int i = 0; i < viewData.users.Count; i++)
            {
                viewData.users[i].rank = i + 1;
            }

            RomanceLeaderboardRewardsConfig[] rewards = tierConfig.rewards;

            for (int i = 0; i < viewData.users.Count; i++)
            {
                RomanceLeadeboardUserViewData userViewData = viewData.users[i];
                int rank = userViewData.rank;

                view.InstantiateUserItem(userViewData);

                if (rewards == null)
                {
                    continue;
                }

                // One checkpoint per tier and rank, for example LeaderboardReward_Gold_2; a rank
                // whose checkpoint exists shows no reward item.
                string checkpointId = $"LeaderboardReward_{tier}_{rank}";
                if (checkpoints.HasCheckpoint(checkpointId))
                {
                    continue;
                }

                // Uses the first reward whose rank equals this row's renumbered rank; a rank with
                // no matching reward shows only the user item.
                RomanceLeaderboardRewardsConfig reward = rewards.Find(x => x.rank == rank);
                if (reward == null)
                {
                    continue;
                }

                // A null or empty transaction adds no reward item.
                if (reward.resourceTransaction != null && reward.resourceTransaction.Length > 0)
                {
                    view.InstantiateRewardsItem(reward.resourceTransaction);
                }
            }

            // The computed scroll position is applied through a coroutine rather than directly.
            CoroutineExecutor.StartCoroutine(SetScroll(scrollValue));
        }

        private IEnumerator SetScroll(float value)
        {
            // Yields once so the scroll is set on a later step, after this method has instantiated
            // all the items.
            yield return null;
            view.SetScroll(value);
        }
    }
}
