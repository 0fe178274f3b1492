/*
 * A condition node that is true while the romance model's CooldownTimestamp is later than the
 * injected time provider's current timestamp. The blackboard character appears only in the info
 * label.
 */
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.Utilities;
using NodeCanvas.Framework;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
    public class IfCharacterHasCooldownTimeLeftCondition : RomanceCondition
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;

        [Inject]
        private ITimeProvider timeProvider;

        public IfCharacterHasCooldownTimeLeftCondition() : base()
        {
        }

        protected override string info
        {
            get
            {
                return string.Format(character + " has cooldown time left");
            }
        }

        protected override bool OnCheck()
        {
            // Example: with a cooldown of 1000 at time 940, 60 seconds are left, so the result is
            // true. At 1000 or later the difference is zero or negative, so the result is false.
            int timeLeft = model.CooldownTimestamp - timeProvider.Timestamp;
            return timeLeft > 0;
        }
    }
}
