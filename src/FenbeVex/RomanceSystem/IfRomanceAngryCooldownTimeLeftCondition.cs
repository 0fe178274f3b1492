/*
 * True while the character's angry cooldown has not expired. It compares the timestamp stored in
 * the character data with the injected time provider's current timestamp.
 */
using ParadoxNotion.Design;
using NodeCanvas.Framework;
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.Utilities;

namespace FenbeVex.RomanceSystem
{
    public class IfRomanceAngryCooldownTimeLeftCondition : RomanceCondition
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;

        [Inject]
        private ITimeProvider timeProvider;

        protected override string info
        {
            get
            {
                return $"Romance angry cooldown time left for {this.character}";
            }
        }

        protected override bool OnCheck()
        {
            RomanceCharacterData data = this.model.GetCharacterData(this.character.value.id);
            // Positive only when the cooldown timestamp lies in the future. For example, 1000
            // against now 900 gives 100 and true, while equal values give 0 and false.
            int difference = data.angryCooldownTimestamp - this.timeProvider.Timestamp;
            return difference > 0;
        }
    }
}
