/*
 * Rejects the current temptation by clearing TemptationCharacterId and resetting TemptationPoints
 * to 0. No StateChanged call is made.
 */
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;

namespace FenbeVex.RomanceSystem
{
    public class RomanceTemptationRejectCommand : Command
    {
        [FenbeVex.IoC.Inject]
        private IRomanceModel romanceModel;
        
        public RomanceTemptationRejectCommand()
        {
        }

        public override CommandResult Execute()
        {
            romanceModel.TemptationCharacterId = null;
            romanceModel.TemptationPoints = 0;
            return new CommandResult(true, true);
        }
    }
}
