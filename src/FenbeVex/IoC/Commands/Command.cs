namespace FenbeVex.IoC.Commands
{
    /// <summary>
    /// A change to the game state, run by the command executor: it is injected, skipped while
    /// ExecutionErrors is not empty, executed, and then the state may be flushed.
    /// </summary>
    public abstract class Command : Injectable
    {
        public static readonly CommandError[] NoErrors = new CommandError[0];

        public static CommandResult Success
        {
            get { return new CommandResult(true); }
        }

        public static CommandResult Fail
        {
            get { return new CommandResult(false); }
        }

        public abstract CommandResult Execute();

        public virtual CommandError[] ExecutionErrors
        {
            get { return NoErrors; }
        }

        public bool CanExecute
        {
            get { return ExecutionErrors.Length == 0; }
        }

        /// <summary>
        /// Flush the state right after this command instead of with the next buffered flush.
        /// </summary>
        public virtual bool ShouldFlush
        {
            get { return false; }
        }

        /// <summary>
        /// Flush the state after this command even while flushing is turned off.
        /// </summary>
        public virtual bool ForceFlush
        {
            get { return false; }
        }
    }
}
