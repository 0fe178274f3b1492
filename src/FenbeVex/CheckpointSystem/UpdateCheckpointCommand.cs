/*
 * Command that writes one or more fixed checkpoint values through the model's Update and always
 * reports success.
 */
using System.Collections.Generic;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.Utilities;

namespace FenbeVex.CheckpointSystem
{
    public class UpdateCheckpointCommand : Command
    {
        [Inject]
        private ICheckpointModel model;

        private KeyValuePair<string, int>[] keyValues;

        /// <summary>
        /// Convenience form for a single key; when no value is given, 0 is written, which still
        /// counts as present for HasCheckpoint.
        /// </summary>
        public UpdateCheckpointCommand(string key, int value = 0)
        {
            keyValues = new KeyValuePair<string, int>[]
            {
                new KeyValuePair<string, int>(key, value)
            };
        }

        public UpdateCheckpointCommand(KeyValuePair<string, int>[] keyValues)
        {
            this.keyValues = keyValues;
        }

        public override CommandResult Execute()
        {
            // Pairs are applied in array order with one Update and one change event each, so a
            // repeated key ends with its last value.
            keyValues.ForEach(x => model.Update(x.Key, x.Value));
            return new CommandResult(this.CanExecute, true);
        }
    }
}
