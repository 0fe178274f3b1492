/*
 * Declares a command executor initialised with a state model. The command buffer size defaults to
 * 10 and logging is off by default. It runs commands with an optional IoC container and can turn
 * flushing on or off.
 */
using FenbeVex.Controller;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;

namespace FenbeVex.Controller
{
   public interface ICommandExecutor
   {
      void Init(IStateModel storageModel, int commandBuffersize = 10, bool logCommands = false);
      bool Execute(Command command, IContainer iocContainer = null);
      void SetFlushEnabled(bool flushEnabled);
   }
}
