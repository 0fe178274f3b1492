/*
 * Ends a crisis call conversation by issuing a RomanceTriggerDateCommand for the character through
 * the command executor, then finishes.
 */
namespace FenbeVex.RomanceSystem
{
    using FenbeVex.Controller;
    using FenbeVex.Configs;
    using FenbeVex.IoC;
    using NodeCanvas.Framework;

    public class HandleEndCrisisCallConversationAction : RomanceAction
    {
        /// <summary>
        /// This field has no BlackboardOnly attribute, so it can be set on the node as well as
        /// bound to a variable.
        /// </summary>
        public BBParameter<CharacterConfig> character;

        [Inject]
        private ICommandExecutor commandExecutor;

        protected override string info
        {
            get { return "Handle end crisis call conversation for " + character; }
        }

        protected override void OnExecute()
        {
            // Only the character is supplied; the second argument is null and both numeric
            // arguments are 0.
            var command = new RomanceTriggerDateCommand(character.value, null, 0, 0);
            command.Inject();
            commandExecutor.Execute(command);

            EndAction(true);
        }
    }
}
