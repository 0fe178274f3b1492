namespace FenbeVex.IoC.Commands
{
    /// <summary>
    /// What a command reports: whether it succeeded and whether its changes may be flushed.
    /// </summary>
    public class CommandResult
    {
        public readonly bool isSuccessful;
        public readonly bool isFlushAllow;

        public CommandResult(bool isSuccessful, bool isFlushAllow = true)
        {
            this.isSuccessful = isSuccessful;
            this.isFlushAllow = isFlushAllow;
        }
    }
}
