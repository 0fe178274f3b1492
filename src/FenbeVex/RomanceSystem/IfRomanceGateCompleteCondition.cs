/*
 * Decides whether a character has passed the gate of its current milestone. Before the tutorial is
 * complete it passes, and it also passes whenever the character's milestone state is not Gate. In
 * the Gate state, the milestone config can demand a minimum date progress and a required dialog
 * option, and each demand that is set must be met.
 */
using ParadoxNotion.Design;
using System.Collections.Generic;
using FenbeVex.Utilities;
using NodeCanvas.Framework;
using FenbeVex.Configs;

namespace FenbeVex.RomanceSystem
{
    public class IfRomanceGateCompleteCondition : RomanceCondition
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;
        [BlackboardOnly]
        public BBParameter<List<RomanceDialogOption>> dialogOptions;

        protected override string info
        {
            get
            {
                return $"Gate complete: {this.character} ; {this.dialogOptions}";
            }
        }

        protected override bool OnCheck()
        {
            if (!this.model.TutorialModel.isComplete)
            {
                return true;
            }

            RomanceCharacterData data = this.model.GetCharacterData(this.character.value.id);
            if (data.milestoneState == RomanceMilestoneState.Gate)
            {
                RomanceCharacterMilestoneConfig milestoneConfig = this.model.GetMilestoneConfig(this.character.value.id, data.milestoneLevel);

                // A percentageGate of 0 turns the progress test off. For example, a gate of 0.5
                // with progress 0.4 fails, while progress of exactly 0.5 passes because only lower
                // values fail.
                if (milestoneConfig.percentageGate > 0)
                {
                    int points = data.dateData.points;
                    float percentage = this.model.GetDateProgress(points);

                    if (percentage < milestoneConfig.percentageGate)
                    {
                        return false;
                    }
                }

                // None turns the dialog option test off. Otherwise the blackboard list must
                // contain the gate option.
                if (milestoneConfig.dialogOptionGate != RomanceDialogOption.None
                    && !this.dialogOptions.value.Contains(milestoneConfig.dialogOptionGate))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
