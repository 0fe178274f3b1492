/*
 * When a character's breakup points reach the limit, starts a crisis call by running a
 * RomanceCrisisCallCommand for that character through the command executor, then finishes.
 */
namespace FenbeVex.RomanceSystem
{
    using FenbeVex.Controller;
    using FenbeVex.Configs;
    using FenbeVex.IoC;
    using NodeCanvas.Framework;
    

    public class HandleRomanceBreakupPointsRechedToLimitAction : RomanceAction
    {
        /// <summary>
        /// This field has no BlackboardOnly attribute, so it can be bound to a blackboard variable
        /// or set directly on the node.
        /// </summary>
        public BBParameter<CharacterConfig> character;

        [Inject]
        private ICommandExecutor commandExecutor;

        protected override string info
        {
            get { return "Handle " + character + " breakup points reched to limit"; }
        }

        protected override void OnExecute()
        {
            var command = new RomanceCrisisCallCommand(character.value);
            command.Inject();
            commandExecutor.Execute(command);

            EndAction(true);
        }
    }
}
