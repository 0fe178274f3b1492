/*
 * Builds a RomanceSkipCooldownTimeCommand, injects it, hands it to the command executor and ends
 * with success. The info text is fixed because the task takes no parameters.
 */
using FenbeVex.Controller;
using FenbeVex.IoC;

namespace FenbeVex.RomanceSystem
{
    public class RomanceSkipCooldownTimeAction : RomanceAction
    {
        [Inject]
        private ICommandExecutor commandExecutor;

        protected override string info
        {
            get
            {
                return "Skip cooldown time";
            }
        }

        protected override void OnExecute()
        {
            var cmd = new RomanceSkipCooldownTimeCommand();
            cmd.Inject();
            commandExecutor.Execute(cmd);
            EndAction(true);
        }
    }
}
