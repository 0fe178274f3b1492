/*
 * Finishes a romance date by running a RomanceEndDateCommand for the character through the command
 * executor. The action completes as soon as the command has been handed over.
 */
namespace FenbeVex.RomanceSystem
{
    using FenbeVex.Controller;
    using FenbeVex.Configs;
    using FenbeVex.IoC;
    using NodeCanvas.Framework;

    public class HandleEndRomanceDateAction : RomanceAction
    {
        [Inject]
        private ICommandExecutor commandExecutor;

        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;

        protected override string info
        {
            get { return string.Format("Handle end date: " + character); }
        }

        protected override void OnExecute()
        {
            var endDateCommand = new RomanceEndDateCommand(character.value);
            // Injection must come before Execute so the new command has its dependencies.
            endDateCommand.Inject();
            commandExecutor.Execute(endDateCommand);

            EndAction(true);
        }
    }
}
