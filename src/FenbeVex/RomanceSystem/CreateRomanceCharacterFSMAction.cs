/*
 * Node task that builds a date state machine for the blackboard character by configuring a
 * CreateRomanceCharacterFSMTask and running it.
 */
using FenbeVex.Configs;
using FenbeVex.DialogEngine.Scripts;
using FenbeVex.IoC;
using NodeCanvas.Framework;
using NodeCanvas.StateMachines;
using ParadoxNotion.Design;

namespace FenbeVex.RomanceSystem
{
    public class CreateRomanceCharacterFSMAction : RomanceAction
    {
        /// <summary>
        /// The FSM asset can be set on the node or bound to the blackboard, while the character
        /// must come from the blackboard.
        /// </summary>
        public BBParameter<FSM> dateStateMachineAsset;
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;

        [Inject]
        private IContainer container;

        protected override string info
        {
            get { return "Create " + character + " FSM from " + dateStateMachineAsset; }
        }

        protected override void OnExecute()
        {
            var createFSMTask = new CreateRomanceCharacterFSMTask();
            // The task is injected through the container before any of its properties are set.
            container.Inject(createFSMTask);

            createFSMTask.DateStateMachineAsset = dateStateMachineAsset.value;
            // The created machine is parented under the transform of the agent running this graph.
            createFSMTask.Parent = agent.transform;
            var id = character.value.id;
            var charData = model.GetCharacterData(id);

            createFSMTask.CharacterId = id;
            createFSMTask.CharacterData = charData;
            // The action succeeds right after Run returns and does not wait for anything the task
            // may start.
            createFSMTask.Run(null);

            EndAction(true);
        }
    }
}
