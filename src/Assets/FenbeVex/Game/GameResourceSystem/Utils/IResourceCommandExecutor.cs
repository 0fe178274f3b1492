/*
 * Runs one command and reports whether it succeeded, as a bool.
 */
using FenbeVex.IoC.Commands;

namespace Assets.FenbeVex.Game.GameResourceSystem.Utils
{
    public interface IResourceCommandExecutor
    {
        bool Execute(Command command);
    }
}
