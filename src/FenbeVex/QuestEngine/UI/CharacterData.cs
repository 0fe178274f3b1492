/*
 * Bundles a character config with lists of clothes and color configs.
 */
using System.Collections.Generic;
using FenbeVex.Configs;
using FenbeVex.Game.Clothes;

namespace FenbeVex.QuestEngine.UI
{
	public class CharacterData
	{
		public CharacterConfig character;
		public IList<ClothesConfig> clothesConfigs;
		public IList<ColorConfig> colorConfigs;
	}
}
