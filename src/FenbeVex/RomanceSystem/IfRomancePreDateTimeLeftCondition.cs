/*
 * True while the character's pre-date timestamp lies ahead of the time provider's current
 * timestamp.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.Utilities;

namespace FenbeVex.RomanceSystem
{
    public class IfRomancePreDateTimeLeftCondition : RomanceCondition
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;

        [Inject]
        private ITimeProvider timeProvider;

        protected override string info
        {
            get
            {
                return $"Pre date time left for {this.character}";
            }
        }

        protected override bool OnCheck()
        {
            RomanceCharacterData data = this.model.GetCharacterData(this.character.value.id);

            // A zero timestamp counts as time remaining, so an unset pre-date keeps the condition
            // true.
            if (data.predateData.preDateTimestamp == 0)
            {
                return true;
            }

            // Strictly positive means time left, so the condition turns false once the two
            // timestamps are equal.
            int difference = data.predateData.preDateTimestamp - this.timeProvider.Timestamp;
            return difference > 0;
        }
    }
}
