/*
 * Base for cheat commands: executing it appends the concrete command's runtime class name to the
 * cheating model's list of applied cheats.
 */
using FenbeVex.Game.Cheating;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;

namespace FenbeVex.Game.Controller.Commands.Cheats
{
    public class CheatCommand : Command
    {
        [Inject]
        protected CheatingModel cheatsModel;

        public CheatCommand() : base()
        {

        }

        public override CommandResult Execute()
        {
            // GetType returns the subclass type, so each subclass is recorded under its own name.
            cheatsModel.cheatsApplied.Add(GetType().Name);
            return new CommandResult(true, true);
        }
    }
}
