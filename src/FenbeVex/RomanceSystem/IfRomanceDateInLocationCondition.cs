/*
 * Checks whether some other character is currently on a date at the given location. It walks every
 * entry in the model's romance character map and skips the blackboard character's id. It looks up
 * the date config, and compares its location id with the wanted one, only for characters whose
 * date state is Date or EndDate.
 */
using ParadoxNotion.Design;
using NodeCanvas.Framework;
using FenbeVex.Configs;

namespace FenbeVex.RomanceSystem
{
    public class IfRomanceDateInLocationCondition : RomanceCondition
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;

        [BlackboardOnly]
        public BBParameter<string> locationId;

        protected override string info
        {
            get
            {
                return $"Date in {this.locationId} not for {this.character}";
            }
        }

        protected override bool OnCheck()
        {
            var dates = this.model.RomanceCharacters;

            foreach (var entry in dates)
            {
                string characterId = entry.Key;
                // Skipping this id means the given character's own date never makes the condition
                // true.
                if (characterId != this.character.value.id)
                {
                    RomanceCharacterData data = entry.Value;

                    if (data.dateState == RomanceDateState.Date
                        || data.dateState == RomanceDateState.EndDate
                    )
                    {
                        RomanceDateConfig dateConfig = this.model.GetDateConfig(data.dateId);
                        // The first match returns at once. An empty map, or no match, falls
                        // through to false.
                        if (dateConfig.location.id == this.locationId.value)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }
    }
}
