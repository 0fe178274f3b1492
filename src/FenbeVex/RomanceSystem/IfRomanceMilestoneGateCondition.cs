/*
 * True when the character's milestone state is Gate. It reads the data returned by
 * GetCharacterData for the blackboard character's id.
 */
using NodeCanvas.Framework;
using FenbeVex.Configs;

namespace FenbeVex.RomanceSystem
{
    public class IfRomanceMilestoneGateCondition : RomanceCondition
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;

        protected override string info
        {
            get
            {
                return "Milestone gate for " + this.character;
            }
        }

        protected override bool OnCheck()
        {
            RomanceCharacterData data = this.model.GetCharacterData(this.character.value.id);
            return data.milestoneState == RomanceMilestoneState.Gate;
        }
    }
}
