/*
 * Builds revive display data. Whether another character must be broken up with first decides which
 * revive transaction the model returns. That character's localized name is included when there is
 * one; otherwise the name stays empty.
 */
using FenbeVex.IoC;
using FenbeVex.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.Localization;
using UnityEngine;
using FenbeVex.UserResourceEngine.Utils;

namespace FenbeVex.RomanceSystem
{
	public class RomanceCharacterReviveViewDataHelper
	{
		[Inject]
		private IRomanceModel romanceModel;

		[Inject]
		private ICharacterCollectionConfig characterCollectionConfig;

		[Inject]
		private ILocalizationManager localization;

		public RomanceCharacterReviveViewDataHelper()
		{
		}
		
		public RomanceCharacterReviveViewData Get(string characterId)
		{
			string engagedCharacterName = string.Empty;
			
			// A non-null id here is what counts as engaged.
			var charIdToBreakup = romanceModel.GetOtherCharacterToBreakupToGetEngaged(characterId);
			var isEngaged = charIdToBreakup != null;
			GameResourceTransaction reviveValues = romanceModel.GetReviveTransaction(isEngaged);
			// The amount is shown without a sign, so a transaction of -50 displays as 50.
			var reviveAmount = Mathf.Abs(reviveValues.minValue).ToString();
			var reviveSprite = reviveValues.resource.sprite;
			if (isEngaged)
			{
				CharacterConfig charIdToBreakupConfig = characterCollectionConfig.GetCharacterConfig(charIdToBreakup);
				engagedCharacterName = localization[charIdToBreakupConfig.characterName];
			}
			var viewData = new RomanceCharacterReviveViewData
			{
				reviveSprite = reviveSprite,
				reviveAmount = reviveAmount,
				engagedCharacterName = engagedCharacterName
			};
			return viewData;
		}
	}
}
