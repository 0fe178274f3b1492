/*
 * Command that adds an amount, 1 by default, to a checkpoint's current value, or stores that
 * amount when the key is absent.
 */
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;

namespace FenbeVex.CheckpointSystem
{
    public class IncrementCheckpointCommand : Command
    {
        [Inject]
        private ICheckpointModel model;

        private string key;
        private int value;

        public IncrementCheckpointCommand(string key, int value = 1)
        {
            this.key = key;
            this.value = value;
        }

        public override CommandResult Execute()
        {
            CheckpointVO cp;
            if (model.Get(key, out cp))
            {
                // Example: with 3 stored and an amount of 1, the field becomes 4 and Update writes
                // 4, which raises the change event.
                value += cp.value;
            }
            model.Update(key, value);
            return new CommandResult(this.CanExecute, true);
        }
    }
}
