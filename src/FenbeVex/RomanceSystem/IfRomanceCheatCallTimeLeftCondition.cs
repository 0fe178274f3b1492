/*
 * True while the character's cheat call timestamp is still ahead of the time provider's current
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
    public class IfRomanceCheatCallTimeLeftCondition : RomanceCondition
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;

        [Inject]
        private ITimeProvider timeProvider;

        protected override string info
        {
            get
            {
                return $"Romance cheat call time left for {this.character}";
            }
        }

        protected override bool OnCheck()
        {
            RomanceCharacterData data = this.model.GetCharacterData(this.character.value.id);
            // Strictly positive means time remains. At equality or after, the result is false.
            int difference = data.cheatCallTimestamp - this.timeProvider.Timestamp;
            return difference > 0;
        }
    }
}
