/*
 * Describes why a command cannot run with a code and a message. The message-only constructor uses
 * ErrorCode.None. ToString prefixes the runtime subclass name.
 */
namespace FenbeVex.IoC.Commands
{
    /// <summary>
    /// A reason why a command can't run.
    /// </summary>
    public class CommandError
    {
        public enum ErrorCode
        {
            None,
            CheckpointAlreadyReached,
            NotAvailable,
            SlotOccupied,
            NotReadyToCollect,
            SlotEmpty
        }

        public readonly ErrorCode code;
        public readonly string message;

        public CommandError(string message) : this(ErrorCode.None, message)
        {
        }

        public CommandError(ErrorCode code, string message)
        {
            this.code = code;
            this.message = message;
        }

        public override string ToString()
        {
            // For example, a CharacterError with message "busy" prints "CharacterError: busy".
            return GetType().Name + ": " + message;
        }
    }
}
