/*
 * Stores a character's clothing ids in the global dress-up model and then dispatches a
 * SetClothesEvent carrying the same id sequence. It lists no execution errors, asks to be flushed
 * and returns CommandResult(true, true).
 */
using System.Collections.Generic;
using Hollywood.Models;
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.IoC.Events;

namespace FenbeVex.Game.Characters
{
    public class SetClothesCommand : Command
    {
        private CharacterConfig characterConfig;
        private IEnumerable<string> items;
        [Inject] private GlobalModel globalModel;
        [Inject] private IEventManager eventManager;

        public SetClothesCommand(CharacterConfig characterConfig, IEnumerable<string> items)
        {
            this.characterConfig = characterConfig;
            this.items = items;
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
            globalModel.dressUpModel.SetItemsForCharacter(characterConfig, items);
            // The event goes out after the model update, so listeners that read the model already
            // find the new clothes there.
            eventManager.Dispatch(new SetClothesEvent { newClothes = items });
            return new CommandResult(true, true);
        }

        private CommandError[] GetErrors()
        {
            CommandError[] result = { };

            return result;
        }
    }
}
