/*
 * When the player accepts a date offer, runs a RomancePreDateCommand for the character and the
 * date config taken from the blackboard, then finishes successfully.
 */
namespace FenbeVex.RomanceSystem
{
    using FenbeVex.Controller;
    using FenbeVex.Configs;
    using FenbeVex.IoC;
    using NodeCanvas.Framework;

    public class HandleEndTriggerDateAcceptedAction : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;
        [BlackboardOnly]
        public BBParameter<RomanceDateConfig> dateConfig;

        [Inject]
        private ICommandExecutor commandExecutor;

        protected override string info
        {
            get { return string.Format("Handle end trigger date accepted: {0} date: {1}", character, dateConfig); }
        }

        protected override void OnExecute()
        {
            var command = new RomancePreDateCommand(character.value, dateConfig.value);
            // The command is injected before the executor receives it, so its dependencies are
            // present.
            command.Inject();
            commandExecutor.Execute(command);

            EndAction(true);
        }
    }
}
