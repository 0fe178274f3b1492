/*
 * Resolves the model's current temptation character id to its CharacterConfig through the injected
 * character collection, saves that config, and finishes in the same call.
 */
namespace FenbeVex.RomanceSystem
{
    using FenbeVex.Configs;
    using FenbeVex.IoC;
    using FenbeVex.Utilities;
    using NodeCanvas.Framework;

    public class GetTemptationCharacterAction : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> saveTemptationCharacterConfigAs;

        [Inject]
        private ICharacterCollectionConfig characterConfigCollection;

        protected override string info
        {
            get { return "Save temptation character as " + saveTemptationCharacterConfigAs; }
        }

        protected override void OnExecute()
        {
            // The model supplies only an id; the injected collection turns it into the config
            // object.
            saveTemptationCharacterConfigAs.value = characterConfigCollection.GetCharacterConfig(model.TemptationCharacterId);

            EndAction(true);
        }
    }
}
