/*
 * True while the character's date end timestamp lies ahead of the time provider's current
 * timestamp.
 */
using ParadoxNotion.Design;
using Random = UnityEngine.Random;
using NodeCanvas.Framework;
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.Utilities;

namespace FenbeVex.RomanceSystem
{
    public class IfRomanceDateTimeLeftCondition : RomanceCondition
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;

        [Inject]
        private ITimeProvider timeProvider;

        protected override string info
        {
            get
            {
                return $"Date time left for {this.character}";
            }
        }

        protected override bool OnCheck()
        {
            RomanceCharacterData data = this.model.GetCharacterData(this.character.value.id);

            // A zero timestamp counts as time remaining, so a date without an end time keeps this
            // condition true.
            if (data.dateData.dateTimestamp == 0)
            {
                return true;
            }

            // Strictly positive means time left. When the timestamps are equal, the result is
            // false.
            int difference = data.dateData.dateTimestamp - this.timeProvider.Timestamp;
            return difference > 0;
        }
    }
}
