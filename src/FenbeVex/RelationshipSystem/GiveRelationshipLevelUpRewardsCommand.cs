/*
 * Grants a character's relationship level-up rewards at most once per level, then clears the
 * pending level-up data on the game resource model. The character id, new level and level-up
 * amount are all read from that model. Checkpoint keys of the form LevelUpReward_<character
 * id>_<level> record which levels have been paid out. The pending fields are reset even when
 * nothing was given, so every run consumes the pending level-up.
 */
using FenbeVex.Configs;
using FenbeVex.IoC.Commands;
using FenbeVex.IoC;


using FenbeVex.LocationSystem;
using FenbeVex.CheckpointSystem;
using FenbeVex.RewadsSystem;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;

namespace FenbeVex.RelationshipSystem
{
    public class GiveRelationshipLevelUpRewardsCommand : Command
    {
        [Inject]
        private LocationModel locationModel;
        [Inject]
        private IResourceUtils resUtils;
        [Inject]
        private IGameResourceModel gameResourceModel;
		[Inject]
		private RewardsSystemUtils rewardsSystemUtils;
		[Inject]
		private ICharacterCollectionConfig characterCollectionConfig;
		[Inject]
		private ICheckpointModel checkpoints;
       
        public GiveRelationshipLevelUpRewardsCommand()
        {
        }

        public override CommandResult Execute()
        {
			var characterId =  gameResourceModel.RelationshipLeveledUpCharacterId;
			if(characterId != null)
			{
				var characterConfig =  characterCollectionConfig.GetCharacterConfig(characterId);
				if(characterConfig != null)
				{

					// Only the new level's key is checked; at level 3 this is
					// LevelUpReward_<id>_3, and if that checkpoint exists no reward is given.
					var levelUpCheckpoint = "LevelUpReward_" +characterConfig.id + "_" + gameResourceModel.NewRelationshipLevel;
					if(!checkpoints.HasCheckpoint(levelUpCheckpoint))
					{
						// Rewards are looked up from the character config by new level and by the
						// amount gained; a null or empty result leaves the checkpoints unwritten.
						var rewards = rewardsSystemUtils.GetLevelUpRewards(characterConfig.relationshipLevelUpReward,gameResourceModel.NewRelationshipLevel,gameResourceModel.RelationshipLeveledUpAmount);
						if(rewards != null && rewards.Length > 0)
						{
							rewardsSystemUtils.GiveRelationshipLevelUpRewards(rewards,locationModel,resUtils);
							// After the reward is given, checkpoints are written for levels 0 up
							// to NewRelationshipLevel, so the check above holds for this level too.
							for(int i = 0 ; i <= gameResourceModel.NewRelationshipLevel ; i++ )
							{
								levelUpCheckpoint = "LevelUpReward_" +characterConfig.id + "_"+i;
								checkpoints.Update(levelUpCheckpoint,1);
							}
						}
					}
				}
			}
			gameResourceModel.RelationshipLeveledUpCharacterId = null;
			gameResourceModel.RelationshipLeveledUpAmount = 0;
			gameResourceModel.NewRelationshipLevel = 0;
         
           
            return new CommandResult(true, false);
        }
    }
}
