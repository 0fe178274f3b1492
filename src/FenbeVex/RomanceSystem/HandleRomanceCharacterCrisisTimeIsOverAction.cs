/*
 * When a character's crisis time runs out, runs a RomanceBreakupCallCommand for that character and
 * finishes successfully in the same call.
 */
namespace FenbeVex.RomanceSystem
{
    using FenbeVex.Controller;
    using FenbeVex.Configs;
    using FenbeVex.IoC;
    using NodeCanvas.Framework;
    
    public class HandleRomanceCharacterCrisisTimeIsOverAction : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;

        [Inject]
        private ICommandExecutor commandExecutor;

        protected override string info
        {
            get { return "Handle crisis time is over for " + character; }
        }

        protected override void OnExecute()
        {
            var breakupCommand = new RomanceBreakupCallCommand(character.value);
            // The command is injected before Execute so its dependencies are filled when the
            // executor runs it.
            breakupCommand.Inject();
            commandExecutor.Execute(breakupCommand);

            EndAction(true);
        }
    }
}
