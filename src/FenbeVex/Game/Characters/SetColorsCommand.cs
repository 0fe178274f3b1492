/*
 * Saves a character's colour ids into the global dress-up model. Unlike SetClothesCommand it
 * dispatches no event; it likewise lists no execution errors, asks to be flushed and returns
 * CommandResult(true, true).
 */
using System.Collections.Generic;
using Hollywood.Models;
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.IoC.Events;

namespace FenbeVex.Game.Characters
{
    class SetColorsCommand : Command
    {
        private CharacterConfig characterConfig;
        private IEnumerable<string> colorIds;
        [Inject] private GlobalModel globalModel;

        public SetColorsCommand(CharacterConfig characterConfig, IEnumerable<string> colorIds)
        {
            this.characterConfig = characterConfig;
            this.colorIds = colorIds;
        }

        public override CommandError[] ExecutionErrors
        {
            get { return GetErrors(); }
        }

        public override bool ShouldFlush
        {
            get { return true; }
        }

        public override CommandResult Execute()
        {
            globalModel.dressUpModel.SetColorsForCharacter(characterConfig, colorIds);

            return new CommandResult(true, true);
        }

        private CommandError[] GetErrors()
        {
            // The empty array gives the command no error condition to report.
            CommandError[] result = { };

            return result;
        }
    }
}
