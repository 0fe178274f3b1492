/*
 * Node task that writes the time left until the romance model's cooldown timestamp to the
 * blackboard, then succeeds.
 */
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.Utilities;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace FenbeVex.RomanceSystem
{
    public class GetRomanceCharacterCooldownTimeLeftAction : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<int> cooldownTimeLeft;
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;

        [Inject]
        private ITimeProvider timeProvider;

        protected override string info
        {
            get { return string.Format(character + " get cooldown time left " + cooldownTimeLeft); }
        }

        protected override void OnExecute()
        {
            // Subtracts the current timestamp from the cooldown timestamp, in the provider's
            // units, so 1000 and 940 give 60. The result is zero or negative once the cooldown has
            // passed.
            var timeLeft = model.CooldownTimestamp - timeProvider.Timestamp;
            cooldownTimeLeft.value = timeLeft;

            EndAction(true);
        }
    }
}
