/*
 * Holds bought item and color ids, pending gift sets and worn items per key, and copies them via
 * Clone.
 */
using System;
using System.Collections.Generic;
using FenbeVex.Core.Patterns.Clone;
using FenbeVex.Game.ApplicationModels;

namespace FenbeVex.Game.Characters
{
	public class CharacterClothesModel : ICloneable<CharacterClothesModel>, ICharacterClothesModel
	{
		public CharacterClothesModel()
		{
			BoughtItems = new HashSet<string>();
			BoughtColors = new HashSet<string>();
			WornByCharacter = new Dictionary<string, CharacterItems>();
			PendingGifts = new Dictionary<string, HashSet<string>>();
		}

		public HashSet<string> BoughtItems { get; set; }
		public HashSet<string> BoughtColors { get; set; }
		
		public Dictionary<string, HashSet<string>> PendingGifts { get; set; }
		
		public Dictionary<string, CharacterItems> WornByCharacter { get; set; }

		public CharacterClothesModel Clone()
		{
			var clone = new CharacterClothesModel();
			clone.BoughtItems = new HashSet<string>(BoughtItems);
			clone.BoughtColors = new HashSet<string>(BoughtColors);
			clone.WornByCharacter = WornByCharacter.CloneDictionary();
			// Only the outer dictionary is new here; its HashSet values are the same instances as
			// the original's, so editing one gift set affects both models.
			clone.PendingGifts = new Dictionary<string, HashSet<string>>(PendingGifts);

			return clone;
		}
	}
}
