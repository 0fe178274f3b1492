/*
 * Command that adds the given number of breakup points to one character's romance data and reports
 * success.
 */
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;

namespace FenbeVex.RomanceSystem
{
    public class RomanceAddBreakupPointsCommand : Command
    {
        [Inject]
        private IRomanceModel romanceModel;
        
        private CharacterConfig character;
        private int breakupPoints;

        public RomanceAddBreakupPointsCommand(CharacterConfig character, int breakupPoints)
        {
            this.character = character;
            this.breakupPoints = breakupPoints;
        }

        public override CommandResult Execute()
        {
            var data = romanceModel.GetCharacterData(character.id);
            
            // The points are added with no clamp here, so a negative argument lowers the
            // character's total.
            data.breakupPoints += breakupPoints;
            
            return new CommandResult(true, true);
        }
    }
}
