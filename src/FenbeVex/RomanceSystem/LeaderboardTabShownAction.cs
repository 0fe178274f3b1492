/*
 * Builds a LeaderboardTabReminderCommand with 0, injects it, hands it to the command executor and
 * ends with success in the same call.
 */
using FenbeVex.Controller;
using FenbeVex.IoC;
using ParadoxNotion.Design;

namespace FenbeVex.RomanceSystem
{
    public class LeaderboardTabShownAction : RomanceAction
    {
        [Inject]
        private ICommandExecutor commandExecutor;

        protected override void OnExecute()
        {
            var cmd = new LeaderboardTabReminderCommand(0);
            cmd.Inject();
            commandExecutor.Execute(cmd);
            EndAction(true);
        }
    }
}
