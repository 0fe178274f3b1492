/*
 * Gives a new pre-date model on each request. It fetches the character's saved romance data and
 * returns null if there is none; otherwise it passes the data's predateData and current date
 * config to the factory.
 */
using FenbeVex.IoC;

namespace FenbeVex.RomanceSystem
{
    public class PredateModel : IPredateModel
    {
        [Inject]
        private IRomanceModel romanceModel;

        [Inject]
        private IPredateModelFactory modelFactory;

        public IPredateCharacterModel GetCharacterModel(string characterId)
        {
            var character = this.romanceModel.GetCharacterData(characterId);
            if (character == null)
                return null;

            var dateConfig = this.romanceModel.GetDateConfig(character.dateId);

            return this.modelFactory.Create(character.predateData, dateConfig);
        }
    }
}
