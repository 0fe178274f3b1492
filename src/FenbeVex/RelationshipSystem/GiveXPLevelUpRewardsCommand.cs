/*
 * Grants the experience level-up rewards that are pending on the game resource model. When
 * XpLeveledUpAmount is positive, the rewards for the current experience level and that amount are
 * looked up in the game config. Those rewards are then given, and the amount is reset to zero.
 */
using FenbeVex.Configs;
using FenbeVex.Enums;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.IoC.Commands;
using FenbeVex.IoC;


using FenbeVex.LocationSystem;
using FenbeVex.RewadsSystem;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;

namespace FenbeVex.RelationshipSystem
{
    public class GiveXPLevelUpRewardsCommand : Command
    {
        [Inject]
        private IGameResourceModel gameResourceModel;
        [Inject]
        private LocationModel locations;
        [Inject]
        private RewardsSystemUtils rewardsSystemUtils;
        [Inject]
        private GameConfig gameConfig;
        [Inject]
        private IGameResourceCollection gameResources;
        [Inject]
        private IResourceUtils resUtils;
        
        public GiveXPLevelUpRewardsCommand()
        {
        }

        public override CommandResult Execute()
        {
            int xpLeveledUp = gameResourceModel.XpLeveledUpAmount;
            if(gameResourceModel.XpLeveledUpAmount>0)
            {
                XPLevelUpReward[] levelUpRewards = gameConfig.xpLevelUpRewards;
                int level = resUtils.GetValue(GameResourceEnum.ExperienceLevel, false);
                XPLevelUpReward[] achievedRewards = rewardsSystemUtils.GetLevelUpRewards(levelUpRewards,level,xpLeveledUp);
                // The amount is cleared, and a result with a true second flag is returned, only
                // when rewards were found; otherwise the pending amount stays as it was and the
                // second flag is false.
                if(achievedRewards != null && achievedRewards.Length>0)
                {
                    rewardsSystemUtils.GiveXPLevelUpRewards(achievedRewards,locations,resUtils);
                    gameResourceModel.XpLeveledUpAmount = 0;
                    return new CommandResult(true, true);
                }
            }
            
            return new CommandResult(true, false);
        }

    }
}
