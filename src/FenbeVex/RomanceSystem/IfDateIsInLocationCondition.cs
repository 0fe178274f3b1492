/*
 * Checks whether a date config is set and whether its location id equals a location id, reading
 * both values from blackboard parameters.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace FenbeVex.RomanceSystem
{
    public class IfDateIsInLocationCondition : RomanceCondition
    {
        [BlackboardOnly]
        public BBParameter<RomanceDateConfig> dateConfig;

        [BlackboardOnly]
        public BBParameter<string> locationId;

        protected override string info
        {
            get
            {
                return $"{this.dateConfig} is in {this.locationId}";
            }
        }

        protected override bool OnCheck()
        {
            // A null date config short-circuits to false before the location is read, so an
            // unassigned variable makes the condition fail instead of throwing.
            if (this.dateConfig.value != null
                && this.dateConfig.value.location.id == this.locationId.value
                )
            {
                return true;
            }

            return false;
        }
    }
}
