using NodeCanvas.Framework;
using ParadoxNotion.Design;
using FenbeVex.Configs;

namespace FenbeVex.RomanceSystem
{
    /// <summary>
    /// Compares the character's stored milestone state with the state chosen on the node, and is
    /// true only when the two are equal.
    /// </summary>
    public class IfRomanceCharacterInMilestoneStateCondition : RomanceCondition
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;
        public BBParameter<RomanceMilestoneState> state;

        protected override string info
        {
            get
            {
                return $"{this.character} in {this.state}";
            }
        }

        protected override bool OnCheck()
        {
            RomanceCharacterData data = this.model.GetCharacterData(this.character.value.id);

            return data.milestoneState == this.state.value;
        }
    }
}
