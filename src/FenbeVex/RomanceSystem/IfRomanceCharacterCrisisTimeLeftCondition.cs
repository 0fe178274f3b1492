/*
 * True while the character's crisis timestamp is still in the future, measured against the
 * injected time provider.
 */
using ParadoxNotion.Design;
using NodeCanvas.Framework;
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.Utilities;

namespace FenbeVex.RomanceSystem
{
    public class IfRomanceCharacterCrisisTimeLeftCondition : RomanceCondition
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;

        [Inject]
        private ITimeProvider timeProvider;

        protected override string info
        {
            get
            {
                return $"{this.character} has crisis time left";
            }
        }

        protected override bool OnCheck()
        {
            RomanceCharacterData data = this.model.GetCharacterData(this.character.value.id);

            // The operands are now minus crisis timestamp, the reverse of the other time-left
            // checks, so a negative value means time remains. Zero, the moment of expiry, gives
            // false.
            int diff = this.timeProvider.Timestamp - data.crisisTimestamp;

            return diff < 0;
        }
    }
}
