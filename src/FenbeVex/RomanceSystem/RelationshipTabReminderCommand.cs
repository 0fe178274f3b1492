/*
 * Command that overwrites the romance model's relationship tab reminder counter with the value
 * given to its constructor and reports success. It replaces the stored value rather than adding to
 * it.
 */
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;

namespace FenbeVex.RomanceSystem
{
    public class RelationshipTabReminderCommand : Command
    {
        [Inject]
        private IRomanceModel romanceModel;
        
        private int counter;

        public RelationshipTabReminderCommand(int counter)
        {
            this.counter = counter;
        }

        public override CommandResult Execute()
        {
            romanceModel.RelationshipTabReminderCounter = counter;
            return new CommandResult(true, true);
        }
    }
}
