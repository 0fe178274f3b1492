/*
 * Records that a date has finished for the given conversation id and clears the character's
 * romance cooldown by setting its timestamp to zero.
 */
using FenbeVex.Game.Characters;
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;

namespace FenbeVex.RomanceSystem
{
    public class SetRomanceFinishDateCommand : Command
    {
        [Inject]
        CharactersModel charactersModel;

        CharacterConfig character;
        string id;

        public SetRomanceFinishDateCommand(CharacterConfig character, string id)
        {
            this.character = character;
            this.id = id;
        }


        public override CommandResult Execute()
        {
            charactersModel.SetRomanceConversationState(character.id, id, RomanceDateConversationState.FinishDate);

            // Zero replaces the timestamp that the other romance commands set to one past the
            // current time.
            charactersModel.SetRomanceCoolDownTimeStamp(character.id, 0);

            return new CommandResult(true, true);
        }
    }
}
