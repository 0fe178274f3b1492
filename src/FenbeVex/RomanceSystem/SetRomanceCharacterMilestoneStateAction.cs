/*
 * Ends with success as soon as it is executed.
 */
using NodeCanvas.Framework;
using FenbeVex.Configs;

namespace FenbeVex.RomanceSystem
{
    public class SetRomanceCharacterMilestoneStateAction : RomanceAction
    {
        public BBParameter<CharacterConfig> character;
        public BBParameter<RomanceMilestoneState> state;
        
        protected override void OnExecute()
        {
            EndAction(true);
        }
    }
}
