/*
 * Executes commands and decides when the shared state model writes out its changes. Each call
 * injects dependencies into the command, refuses the command if it reports errors, and otherwise
 * runs it. Successful flush-allowed results are counted, so that changes are flushed in batches.
 */
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using UnityEngine;

namespace FenbeVex.Controller
{
    /// <summary>
    /// Runs commands against the state model: injects each command, skips it while it reports
    /// execution errors, executes it and flushes the state. A flush happens right after a command
    /// that asks for it, or once commandBuffersize flushable commands have run (0: after each).
    /// </summary>
    public class CommandExecutor : ICommandExecutor
    {
        private IStateModel stateModel;
        private int commandBuffersize = 10;
        private bool logCommands;
        private bool flushEnabled = true;
        /// <summary>
        /// Counts successful flush-allowed commands since the last flush; a flush resets it to 0.
        /// </summary>
        private int pendingCommands;

        public void Init(IStateModel storageModel, int commandBuffersize = 10, bool logCommands = false)
        {
            stateModel = storageModel;
            this.commandBuffersize = commandBuffersize;
            this.logCommands = logCommands;
            pendingCommands = 0;
        }

        public bool Execute(Command command, IContainer iocContainer = null)
        {
            IContainer container = iocContainer ?? InjectableExtensions.GetContainer();
            if (container != null)
            {
                // Injection comes before ExecutionErrors is read, so the error check sees the
                // injected command.
                container.Inject(command);
            }
            CommandError[] errors = command.ExecutionErrors;
            if (errors.Length > 0)
            {
                foreach (CommandError error in errors)
                {
                    Debug.LogWarning("CommandExecutor: " + command.GetType().Name + " not executed: " + error.message);
                }
                return false;
            }
            if (logCommands)
            {
                Debug.Log("CommandExecutor: " + command.GetType().Name);
            }
            CommandResult result = command.Execute();
            // A null or failed result returns false; it neither counts toward a flush nor triggers
            // one.
            if (result == null || !result.isSuccessful)
            {
                return false;
            }
            if (result.isFlushAllow)
            {
                pendingCommands++;
            }
            // With a buffer of 10, the tenth flush-allowed command brings the count to 10 and
            // flushes; a buffer of 0 or less flushes after each such command. While flushing is
            // disabled the count keeps growing, so the first such command after re-enabling
            // flushes if the count has reached the buffer size.
            bool flush = result.isFlushAllow && flushEnabled && (command.ShouldFlush || pendingCommands >= commandBuffersize);
            // ForceFlush flushes even when flushing is disabled or the result disallows it. With
            // no state model nothing is flushed, and the count is not reset.
            if ((flush || command.ForceFlush) && stateModel != null)
            {
                pendingCommands = 0;
                stateModel.FlushChanges();
            }
            return true;
        }

        public void SetFlushEnabled(bool flushEnabled)
        {
            this.flushEnabled = flushEnabled;
        }
    }
}
