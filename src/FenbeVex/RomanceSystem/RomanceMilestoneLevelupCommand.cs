/*
 * Records a milestone level-up for one character. It sets the character's milestone state to
 * Normal and its date state to MilestoneLevelup, adds the given relationship points, and stores
 * the next-level points. An injected RomanceAddRewardsHelper then receives the rewards and points,
 * and StateChanged is raised last.
 */
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.UserResourceEngine.Models;
using System.Collections.Generic;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
    public class RomanceMilestoneLevelupCommand : Command
    {
        [FenbeVex.IoC.Inject]
        private IRomanceModel romanceModel;
        [FenbeVex.IoC.Inject]
        private IContainer contaner;

        private CharacterConfig character;
        private IList<GameResourceTransaction> rewards;
        private int relationshipPoints;
        private int nextLevelRelationshipPoints;

        public RomanceMilestoneLevelupCommand(
            CharacterConfig character, 
            IList<GameResourceTransaction> rewards = null,
            int relationshipPoints = 0,
            int nextLevelRelationshipPoints = 0)
        {
            this.character = character;
            this.rewards = rewards;
            this.relationshipPoints = relationshipPoints;
            this.nextLevelRelationshipPoints = nextLevelRelationshipPoints;
        }

        public override CommandResult Execute()
        {
            var characterData = romanceModel.GetCharacterData(character.id);
            characterData.milestoneState = RomanceMilestoneState.Normal;
            // The pre-add total is kept so that both the old and new values are available. For
            // example, 40 plus 15 leaves previous at 40 and current at 55.
            characterData.previousMilestonePoints = characterData.milestonePoints;
            characterData.milestonePoints += relationshipPoints;
            characterData.dateState = RomanceDateState.MilestoneLevelup;
            // RomanceTriggerDateCommand later adds this value to milestonePoints together with
            // that date's points, then clears it to 0.
            characterData.nextLevelRelationshipPoints = nextLevelRelationshipPoints;

            var rewardHelper = new RomanceAddRewardsHelper();
            // The helper gets its dependencies through the injected container before AddRewards
            // runs. The rewards list defaults to null and is passed through exactly as given.
            contaner.Inject(rewardHelper);
            rewardHelper.AddRewards(character, rewards, relationshipPoints);

            romanceModel.StateChanged();

            return new CommandResult(true, true);
        }
    }
}
