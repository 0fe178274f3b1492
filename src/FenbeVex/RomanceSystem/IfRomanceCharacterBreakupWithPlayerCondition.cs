/*
 * Decides whether a character's breakup points have passed the limit of its current milestone. It
 * loads the milestone config for the character's milestone level. It then adds to the stored
 * points one hourly increment for each full hour since the date was triggered.
 */
using FenbeVex.IoC;
using ParadoxNotion.Design;
using NodeCanvas.Framework;
using FenbeVex.Configs;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
    public class IfRomanceCharacterBreakupWithPlayerCondition : RomanceCondition
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;

        [Inject]
        private ITimeProvider timeProvider;

        protected override string info
        {
            get
            {
                return $"{this.character} breakupPoints > breakupPointsLimit";
            }
        }

        protected override bool OnCheck()
        {
            RomanceCharacterData data = this.model.GetCharacterData(this.character.value.id);

            RomanceCharacterMilestoneConfig milestoneConfig = this.model.GetMilestoneConfig(this.character.value.id, data.milestoneLevel);

            int limit = milestoneConfig.breakupPointsLimit;
            int breakupPointsEveryHour = milestoneConfig.breakupPointsEveryHour;

            int now = this.timeProvider.Timestamp;

            int diff = now - data.triggerDateTimestamp;

            // Timestamps are treated as seconds, 3600 to the hour, and the result is floored, so
            // partial hours add nothing. For example, a diff of 7199 counts as 1 hour.
            int hoursSinceTriggerDate = Mathf.FloorToInt(diff / 3600f); 

            int breakupPointsProgress = hoursSinceTriggerDate * breakupPointsEveryHour;

            // For example, 1800 stored points plus 3 hours at 10 per hour gives 1830, which is
            // below a limit of 2000. The test is strictly greater, so exactly 2000 still gives
            // false.
            int breakupPoints = data.breakupPoints + breakupPointsProgress;

            if (breakupPoints > limit)
            {
                return true;
            }

            return false;
        }
    }
}
