/*
 * Closes a breakup conversation by running a RomanceBreakupCommand for the given character through
 * the command executor, then finishes successfully.
 */
namespace FenbeVex.RomanceSystem
{
    using FenbeVex.Configs;
    using FenbeVex.Controller;
    using FenbeVex.IoC;
    using NodeCanvas.Framework;

    public class HandleEndBreakupConversationAction : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;

        [Inject]
        private ICommandExecutor commandExecutor;

        protected override string info
        {
            get { return "Handle end breakup conversation with " + character; }
        }

        protected override void OnExecute()
        {
            var command = new RomanceBreakupCommand(character.value);
            // The command is injected before Execute so its dependencies are set when the executor
            // runs it.
            command.Inject();
            commandExecutor.Execute(command);

            EndAction(true);
        }
    }
}
