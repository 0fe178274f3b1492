/*
 * Ends a cheat call conversation by running a RomanceAngryCommand for the character through the
 * injected command executor, then finishes successfully in the same call.
 */
namespace FenbeVex.RomanceSystem
{
    using FenbeVex.Configs;
    using FenbeVex.Controller;
    using FenbeVex.IoC;
    using NodeCanvas.Framework;

    public class HandleEndCheatCallConversationAction : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;

        [Inject]
        private ICommandExecutor commandExecutor;

        protected override string info
        {
            get { return string.Format("Handle end cheat call conversation for {0}", character); }
        }

        protected override void OnExecute()
        {
            var command = new RomanceAngryCommand(character.value);
            // The command is created with new, so it receives its dependencies here, before the
            // executor runs it.
            command.Inject();
            commandExecutor.Execute(command);

            EndAction(true);
        }
    }
}
