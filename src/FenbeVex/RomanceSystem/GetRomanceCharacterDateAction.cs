/*
 * Reads the date config currently assigned to a character from the romance model, writes it to the
 * date blackboard variable, and finishes successfully in the same call.
 */
namespace FenbeVex.RomanceSystem
{
    using FenbeVex.DialogEngine.Scripts;
    using FenbeVex.IoC;
    using FenbeVex.UI;
    using FenbeVex.Configs;
    using NodeCanvas.Framework;

    public class GetRomanceCharacterDateAction : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;

        [BlackboardOnly]
        public BBParameter<RomanceDateConfig> date;

        protected override string info
        {
            get { return string.Format("Get {0} date and save as {1}", character, date); }
        }

        protected override void OnExecute()
        {
            // The character config's id selects the stored data, and that data's dateId selects
            // which date config the model returns.
            RomanceCharacterData characterData = model.GetCharacterData(character.value.id);
            date.value = model.GetDateConfig(characterData.dateId);

            EndAction(true);
        }
    }
}
