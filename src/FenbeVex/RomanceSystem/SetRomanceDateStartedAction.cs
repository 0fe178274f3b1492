using FenbeVex.Configs;
using NodeCanvas.Framework;

namespace FenbeVex.RomanceSystem
{
    /// <summary>
    /// Save a date with the character, changing the life 
    /// </summary>
    public class SetRomanceDateStartedAction : RomanceAction
    {
        /// <summary>
        /// Tells the model a date with this character has started.
        /// </summary>
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;

        protected override void OnExecute()
        {
            model.DateStarted(character.value);
            EndAction(true);
        }
    }
}
