/*
 * Turns FollowerLevel resource transactions into career level-up events. Init stores the reward
 * table, creates one shared LevelUpData and subscribes to resModel transactions; Uninit
 * unsubscribes. When a batch holds a FollowerLevel transaction, its value becomes the level-up
 * amount and Update fills in rewards, level and career before dispatching OnCareerLevelUp.
 * HasPendingRewards loads an amount already stored on resModel so that a later Update can dispatch
 * it.
 */
using System;
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.RewadsSystem;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;

namespace FenbeVex.Game.CareerSystem
{
    public class FollowerLevelupHandler : Injectable, IFollowerLevelupHandler
    {
        [Inject] private IResourceUtils resUtils;
        [Inject] private RewardsSystemUtils rewardsSystemUtils;
        [Inject] private IGameResourceModel resModel;
        [Inject] private ICareerModel careerModel;

        public event Action<LevelUpData> OnCareerLevelUp;

        private LevelUpData data;
        private CareerLevelUpReward[] levelRewards;

        /// <summary>
        /// Must run before HasPendingRewards, Update or any transaction, because it creates data.
        /// </summary>
        public void Init(CareerLevelUpReward[] levelRewards)
        {
            this.levelRewards = levelRewards;
            data = new LevelUpData();
            resModel.OnTransactionApplied += GameResourceEventHandler;
        }

        public void Uninit()
        {
            if (resModel != null)
                resModel.OnTransactionApplied -= GameResourceEventHandler;
        }

        public bool HasPendingRewards()
        {
            // The stored amount is copied into data so the next Update uses it.
            data.leveledUpAmount = resModel.CareerLeveledUpAmount;
            return data.leveledUpAmount > 0;
        }

        public void Update()
        {
            var config = resUtils.GetGameResourceConfig(resModel.CareerLeveledUpConfig);
            var level = resUtils.GetValue(resModel.CareerLeveledUpConfig);
            // A level at or past the end of the reward table dispatches nothing. For example, with
            // 10 rewards, level 10 is skipped.
            if (level < levelRewards.Length)
            {
                resUtils.CollectPendingDropItems(false, GameResourceType.FollowerPoints);
                var availableLevelUps = rewardsSystemUtils.GetLevelUpRewards(levelRewards, level, data.leveledUpAmount);
                {
                    data.resRewards = rewardsSystemUtils.GetResourceRewards(availableLevelUps, data.leveledUpAmount, level);
                    data.userLevel = level;
                    data.career = careerModel.GetConfig(config);
                    // The same LevelUpData instance is reused for every dispatch, so listeners
                    // that keep it will see later overwrites.
                    OnCareerLevelUp.Dispatch(data);
                }
            }
        }

        void GameResourceEventHandler(TransactionBatch batch)
        {
            var candidates = batch.transaction.OfType<GameResourceTransaction>();
            // Only the first FollowerLevel transaction in the batch is used; any others are
            // ignored.
            var actualTrans = candidates.Find(x => x.resource != null && x.resource.type == GameResourceType.FollowerLevel);
            if (actualTrans != null)
            {
                data.leveledUpAmount = actualTrans.Value;
                Update();
            }
        }
    }

    public class LevelUpData
    {
        public CareerSpecializationConfig career;
        public int leveledUpAmount;
        public int userLevel;
        public GameResourceTransaction[] resRewards;
    }
}
