/*
 * Lists the ids of characters at a location who are available to meet: those with no romance data
 * yet, and those with no active date whose breakup cooldown has passed.
 */
using System.Collections.Generic;
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.Utilities;

namespace FenbeVex.RomanceSystem
{
	public class RomanceCharactersToMeetHelper
	{

		[Inject]
		private IRomanceModel model;

		[Inject]
		private ITimeProvider timeProvider;

		public List<string> Get(string locationId)
		{
			var charactersToMeet = new List<string>();

			var charactersAtLocation = model.GetCharactersAtLocation(locationId);
			if (charactersAtLocation != null)
			{
				var characters = new List<string>();
				foreach (var character in charactersAtLocation)
				{
					var characterData = model.GetCharacterData(character.id);
					if (characterData == null)
					{
						characters.Add(character.id);
						charactersToMeet.Add(character.id);
						continue;
					}

					var stateIsCool = characterData.dateState == RomanceDateState.None;
					// The comparison is strict, so a character becomes available only after the
					// breakup timestamp, not at it. A null location list gives an empty result.
					var breakUpCoolDown = timeProvider.Timestamp > characterData.breakupTimestamp;

					if (stateIsCool && breakUpCoolDown)
					{
						charactersToMeet.Add(character.id);
					}
				}
			}

			return charactersToMeet;
		}
	}
}
