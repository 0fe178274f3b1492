/*
 * Builds the milestone dropdown options for a romance character, one option per milestone config
 * in config order. Each option carries its config, so handlers can read it back from the selected
 * option. It returns null when the character is not in the romance model or has no milestone
 * config array. An empty array gives an empty list.
 */
using System.Collections.Generic;
using Hollywood.Configs;
using FenbeVex.IoC;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.RomanceSystem;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Controllers.Debug;
using FenbeVex.UserResourceEngine.Models;
using UnityEngine;

namespace FenbeVex.QuateVel.View
{
	using UI = UnityEngine.UI;
	public class FakeLevelViewHelper : Injectable
	{
		[Inject]
		private IRomanceModel romanceModel;

		public List<UI.Dropdown.OptionData> GetMilestoneConfigOptions(string characterId)
		{
			List<UI.Dropdown.OptionData> options = new List<UI.Dropdown.OptionData>();
			string milestoneTitle = string.Empty;
			RomanceCharacterMilestoneConfig milestoneConfig = null;

			if (romanceModel.RomanceCharacters.ContainsKey(characterId))
			{
				RomanceCharacterMilestoneConfig[] configsData = romanceModel.GetMilestonesConfig(characterId).characterMilestonesConfig;

				if (configsData != null)
				{
					foreach (var configData in configsData)
					{
						milestoneTitle = configData.title;
						milestoneConfig = configData;

						options.Add(new DataOption<RomanceCharacterMilestoneConfig>(milestoneTitle, milestoneConfig));
					}

					return options;
				}
			}

			return null;
		}
	}
}
