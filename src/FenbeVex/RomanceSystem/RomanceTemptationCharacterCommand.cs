/*
 * Records which character is tempting the player. A non-null id also resets TemptationPoints to 0.
 * A null id clears the temptation and leaves the points as they are.
 */
using FenbeVex.IoC.Commands;

namespace FenbeVex.RomanceSystem
{
    public class RomanceTemptationCharacterCommand : Command
    {
        [FenbeVex.IoC.Inject]
        private IRomanceModel romanceModel;

        private string characterId;

        public RomanceTemptationCharacterCommand(string characterId)
        {
            this.characterId = characterId;
        }

        public override CommandResult Execute()
        {
            romanceModel.TemptationCharacterId = characterId;
            if (characterId != null)
            {
                romanceModel.TemptationPoints = 0;
            }

            return new CommandResult(true, true);
        }
    }
}
