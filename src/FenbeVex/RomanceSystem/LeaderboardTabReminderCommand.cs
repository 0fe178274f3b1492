/*
 * Command that overwrites the romance model's leaderboard tab reminder counter with the value
 * given to its constructor and reports success. It replaces the stored value rather than adding to
 * it.
 */
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;

namespace FenbeVex.RomanceSystem
{
    public class LeaderboardTabReminderCommand : Command
    {
        [Inject]
        private IRomanceModel romanceModel;
        
        private int counter;

        public LeaderboardTabReminderCommand(int counter)
        {
            this.counter = counter;
        }

        public override CommandResult Execute()
        {
            romanceModel.LeaderboardTabReminderCounter = counter;
            return new CommandResult(true, true);
        }
    }
}
