/*
 * Executes a RomanceTabPipEnabledCommand built with false, injecting it first, and then ends with
 * success in the same call.
 */
using FenbeVex.Controller;
using FenbeVex.IoC;

namespace FenbeVex.RomanceSystem
{
    public class SetRomanceTabPipEnabledAction : RomanceAction
    {
        [Inject]
        private ICommandExecutor commandExecutor;

        protected override void OnExecute()
        {
            var cmd = new RomanceTabPipEnabledCommand(false);
            cmd.Inject();
            commandExecutor.Execute(cmd);

            EndAction(true);
        }
    }
}
