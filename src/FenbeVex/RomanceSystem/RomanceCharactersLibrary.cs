/*
 * Serves the romance characters from the injected global model's romance config as a config
 * library, with each character keyed by its character id.
 */
using Hollywood.Models;
using FenbeVex.Game.Clothes;
using FenbeVex.IoC;

namespace FenbeVex.RomanceSystem
{
	public class RomanceCharactersLibrary : ConfigLibrary<RomanceCharacter>, IRomanceCharactersLibrary
	{
		[Inject]
		private GlobalModel globalModel;

		/// <summary>
		/// The array is read again on every access, so it always reflects the config the global
		/// model holds at that moment. globalModel must be injected before first use.
		/// </summary>
		protected override RomanceCharacter[] AllItems => GetAllItems();

		protected override string GetItemKey(RomanceCharacter item)
		{
			return item.character.id;
		}

		private RomanceCharacter[] GetAllItems()
		{
			return globalModel.romanceModel.Config.romanceCharacters;
		}
	}
}
