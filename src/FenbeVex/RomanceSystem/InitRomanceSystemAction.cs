/*
 * Creates a state machine for each character in the model whose dateState is not None. It uses the
 * FSM asset from the blackboard, parents each machine under the agent's transform, then finishes.
 */
namespace FenbeVex.RomanceSystem
{
    using FenbeVex.IoC;
    using NodeCanvas.StateMachines;
    using NodeCanvas.Framework;

    public class InitRomanceSystemAction : RomanceAction
    {
        /// <summary>
        /// The FSM asset used for every character's date state machine.
        /// </summary>
        public BBParameter<FSM> characterMilestonesFSM;

        [Inject]
        private IContainer container;

        public InitRomanceSystemAction()
        {
        }

        protected override void OnExecute()
        {
            CreateFSMs();
        }

        private void CreateFSMs()
        {
            // One task instance serves every character: its CharacterId and CharacterData are
            // overwritten before each Run call, while the asset and parent set here stay the same.
            CreateRomanceCharacterFSMTask createCharacterFSMTask = new CreateRomanceCharacterFSMTask();
            container.Inject(createCharacterFSMTask);
            createCharacterFSMTask.DateStateMachineAsset = characterMilestonesFSM.value;
            createCharacterFSMTask.Parent = agent.transform;

            foreach (var item in model.RomanceCharacters)
            {
                string characterId = item.Key;
                RomanceCharacterData characterData = item.Value;
                if (characterData.dateState != RomanceDateState.None)
                {
                    createCharacterFSMTask.CharacterId = characterId;
                    createCharacterFSMTask.CharacterData = characterData;
                    createCharacterFSMTask.Run(null);
                }
            }
            EndAction(true);
        }
    }
}
