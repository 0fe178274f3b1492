/*
 * Command that removes one checkpoint from the injected model and always reports success.
 */
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;

namespace FenbeVex.CheckpointSystem
{
    public class DeleteCheckpointCommand : Command
    {
        [Inject]
        private ICheckpointModel model;

        private string key;

        public DeleteCheckpointCommand(string key)
        {
            this.key = key;
        }

        public override CommandResult Execute()
        {
            // An unknown key leaves the model unchanged, and deletion raises no change event.
            model.Delete(key);
            return new CommandResult(this.CanExecute, true);
        }
    }
}
