/*
 * Pays out pending career level-up rewards. When the resource model holds a positive leveled-up
 * amount, it looks up the rewards for the stored level and that amount, applies them and clears
 * the pending values.
 */
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.RewadsSystem;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;

namespace FenbeVex.Game.CareerSystem
{
    public class GiveCareerLevelUpRewardsCommand : Command
    {
        [Inject]
        private IGameResourceModel gameResourceModel;

        [Inject]
        private RewardsSystemUtils rewardsSystemUtils;

        [Inject]
        private GameConfig gameConfig;

        [Inject]
        private IResourceUtils resUtils;

        [Inject]
        private FenbeVex.CheckpointSystem.ICheckpointModel checkpoints;

        public override CommandResult Execute()
        {
            var recentlyLeveledUp = gameResourceModel.CareerLeveledUpAmount;
            if (
                gameResourceModel.CareerLeveledUpAmount <= 0
            )
            {
                // Nothing is pending, so nothing changes.
                return new CommandResult(true, false);
            }

            CareerLevelUpReward[] careerLevelupRewardsConfig = gameConfig.careerLevelupRewards;
            int jobLevelNum = resUtils.GetValue(gameResourceModel.CareerLeveledUpConfig);
            var levelupRewards =
                rewardsSystemUtils.GetLevelUpRewards<LevelUpReward>(careerLevelupRewardsConfig, jobLevelNum, recentlyLeveledUp);

            // If no rewards are found, the pending amount and config stay set for a later run.
            // They are reset to 0 and -1 only after the rewards have been applied.
            if (levelupRewards != null && levelupRewards.Length > 0)
            {
                rewardsSystemUtils.ApplyResourceTransations(levelupRewards, resUtils);
                gameResourceModel.CareerLeveledUpAmount = 0;
                gameResourceModel.CareerLeveledUpConfig = -1;
                return new CommandResult(true, true);
            }

            return new CommandResult(true, false);
        }
    }
}
