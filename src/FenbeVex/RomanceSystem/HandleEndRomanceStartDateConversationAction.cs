/*
 * When the start-date conversation ends, runs a RomanceDateCommand built from both the character
 * and the chosen date config. Both blackboard variables must therefore hold values before this
 * node executes.
 */
namespace FenbeVex.RomanceSystem
{
    using FenbeVex.Controller;
    using FenbeVex.Configs;
    using FenbeVex.IoC;
    using NodeCanvas.Framework;

    public class HandleEndRomanceStartDateConversationAction : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;
        [BlackboardOnly]
        public BBParameter<RomanceDateConfig> date;

        [Inject]
        private ICommandExecutor commandExecutor;

        protected override string info
        {
            get { return "Handle end start date: " + character + " " + date; }
        }

        protected override void OnExecute()
        {
            var startCommand = new RomanceDateCommand(character.value, date.value);
            // The command is injected first, then passed to the executor.
            startCommand.Inject();
            commandExecutor.Execute(startCommand);

            EndAction(true);
        }
    }
}
