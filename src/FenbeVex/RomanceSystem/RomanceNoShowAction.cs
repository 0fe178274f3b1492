/*
 * Executes a RomanceNoShowCommand for the blackboard's character config, injecting it first, and
 * ends with success in the same call, whatever the command does.
 */
using NodeCanvas.Framework;
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.IoC;

namespace FenbeVex.RomanceSystem
{
    public class RomanceNoShowAction : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;

        [Inject]
        private ICommandExecutor commandExecutor;

        protected override string info
        {
            get { return "No show for " + character; }
        }

        protected override void OnExecute()
        {
            var cmd = new RomanceNoShowCommand(character.value);
            cmd.Inject();
            commandExecutor.Execute(cmd);
            
            EndAction(true);
        }
    }
}
