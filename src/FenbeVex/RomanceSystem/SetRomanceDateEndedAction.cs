using FenbeVex.Configs;
using NodeCanvas.Framework;

namespace FenbeVex.RomanceSystem
{
    /// <summary>
    /// Save a date with the character, restore normal life
    /// </summary>
    public class SetRomanceDateEndedAction : RomanceAction
    {
        /// <summary>
        /// Tells the model the date with this character has ended.
        /// </summary>
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;

        protected override void OnExecute()
        {
            model.DateEnded(character.value);
            EndAction(true);
        }
    }
}
