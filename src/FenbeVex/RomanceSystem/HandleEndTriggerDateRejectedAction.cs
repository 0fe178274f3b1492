/*
 * When a date offer is rejected, runs a ResetRomanceCallTimeCommand through the command executor
 * and finishes successfully.
 */
namespace FenbeVex.RomanceSystem
{
    using FenbeVex.Controller;
    using FenbeVex.Configs;
    using FenbeVex.IoC;
    using NodeCanvas.Framework;

    public class HandleEndTriggerDateRejectedAction : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;

        [Inject]
        private ICommandExecutor commandExecutor;

        protected override string info
        {
            get { return "Handle end trigger date rejected: " + character; }
        }

        protected override void OnExecute()
        {
            // The character parameter is not passed to this command; it feeds only the info text,
            // so the reset takes no per-character input.
            var resetTimeCommand = new ResetRomanceCallTimeCommand();
            resetTimeCommand.Inject();
            commandExecutor.Execute(resetTimeCommand);

            EndAction(true);
        }
    }
}
