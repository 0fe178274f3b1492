/*
 * Node action that asks the injected pre-date model for the blackboard character's model and
 * stores it in saveModelTo. The as cast stores null when there is no character data or the model
 * is not a PredateCharacterModel, and the action still succeeds.
 */
using FenbeVex.Configs;
using FenbeVex.IoC;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace FenbeVex.RomanceSystem
{
    [Category("FenbeVex/RomanceSystem/Pre-date")]
    public class RestorePredateModelAction : ActionTask
    {
        [BlackboardOnly]
        public BBParameter<PredateCharacterModel> saveModelTo;

        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;

        [Inject]
        private IPredateModel model = default;

        protected override string info { get { return "Restore model to " + saveModelTo; } }

        protected override void OnExecute()
        {
            this.saveModelTo.value = this.model.GetCharacterModel(this.character.value.id) as PredateCharacterModel;
            EndAction(true);
        }
    }
}
