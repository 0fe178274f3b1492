/*
 * Graph action that writes a checkpoint value for a key: it builds an UpdateCheckpointCommand,
 * passes it through Inject, and runs it on the injected command executor before ending in the same
 * call.
 */
using FenbeVex.CheckpointSystem;
using FenbeVex.Controller;
using FenbeVex.IoC;
using NodeCanvas.Framework;

namespace FenbeVex.StateMachines
{
    public class UpdateCheckpointAction : GameAction
    {
        [Inject] readonly ICommandExecutor commandExecutor;

        public BBParameter<string> key;
        public BBParameter<int> value;

        protected override string info => $"Update checkpoint key {key}, value {value}";

        protected override void OnExecute()
        {
            var cmd = new UpdateCheckpointCommand(key.value, value.value).Inject();
            this.commandExecutor.Execute(cmd);

            EndAction();
        }
    }
}
