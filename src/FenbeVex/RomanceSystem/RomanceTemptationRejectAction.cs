/*
 * Executes a RomanceTemptationRejectCommand that takes no arguments, after injecting it, and ends
 * with success; unlike the accept task, it reads nothing from the blackboard.
 */
using FenbeVex.Controller;
using FenbeVex.IoC;

namespace FenbeVex.RomanceSystem
{
    public class RomanceTemptationRejectAction : RomanceAction
    {
        [Inject]
        private ICommandExecutor commandExecutor;

        protected override string info
        {
            get { return "Temptation teject"; }
        }

        protected override void OnExecute()
        {
            var cmd = new RomanceTemptationRejectCommand();
            cmd.Inject();
            commandExecutor.Execute(cmd);
            EndAction(true);
        }
    }
}
