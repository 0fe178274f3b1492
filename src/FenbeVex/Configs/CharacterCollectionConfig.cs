/*
 * Indexes a fixed array of character configs for lookup by id, by relationship resource id and by
 * romantic interest, and picks out the player character. The array constructor builds every table
 * in one pass. It throws on repeated ids, romantic interests or relationship resources, and on a
 * non-friend, non-romantic character lacking a relationship resource.
 * GetCharacterByRelationshipResource uses the injected user data to reach the current romantic
 * character, whose resources the tables do not hold.
 */
using System;
using System.Collections.Generic;
using FenbeVex.Characters;
using FenbeVex.Game.Clothes;
using FenbeVex.RelationshipSystem;
using FenbeVex.ResourcesEngine;
using FenbeVex.UserResourceEngine.Configs;
using UnityEngine;
using FenbeVex.IoC;
using FenbeVex.UserSystem;
using FenbeVex.Utilities;
using Newtonsoft.Json;

namespace FenbeVex.Configs
{
	public class CharacterCollectionConfig : Injectable, ICharacterCollectionConfig
	{
		[Inject] private UserDataModel userDataModel;
		[Inject] private IResourceManager resourceManager;
		public CharacterCollectionConfig()
		{
			
		}

		public CharacterCollectionConfig(CharacterConfig[] characters)
		{
			this.characters = characters;

			RelationshipPointsToCharacter = new Dictionary<int, CharacterConfig>();
			RelationshipLevelToCharacter = new Dictionary<int, CharacterConfig>();
			idToCharacter = new Dictionary<string, CharacterConfig>();
			romanticCharacters = new Dictionary<RomanticInterest, CharacterConfig>();

			foreach (var characterConfig in characters)
			{
				// When several configs set isPlayer, the last one in the array wins.
				if (characterConfig.isPlayer)
				{
					playerCharacterConfig = characterConfig;
				}

				// Dictionary.Add throws on a repeated key, so ids must be unique across the whole
				// array.
				idToCharacter.Add(characterConfig.id, characterConfig);

				// Characters with a specific romantic interest are keyed by it and kept out of the
				// relationship tables. None and Romance both fall through to the branch below.
				if (characterConfig.romanticInterest != RomanticInterest.None && characterConfig.romanticInterest != RomanticInterest.Romance)
				{
					if (!romanticCharacters.ContainsKey(characterConfig.romanticInterest))
					{
						romanticCharacters.Add(characterConfig.romanticInterest, characterConfig);
					}
					else
					{
						CharacterConfig characterInConfig;
						romanticCharacters.TryGetValue(characterConfig.romanticInterest, out characterInConfig);
						throw new Exception($"there is already the character {characterInConfig.name} with the same romantic interest setup {characterConfig.name}");
					}
				}
				else if(!characterConfig.isFriend)
				{
					if (characterConfig.relationShipPoints == null)
					{
						throw new Exception("relationShipPoints not set for character " + characterConfig.name);
					}
					if (characterConfig.relationShipLevel == null)
					{
						throw new Exception("relationShipLevel not set for character " + characterConfig.name);
					}

					// The first table below is keyed by the relationShipPoints id, the second by
					// the relationShipLevel id.
					var relationShipLevelId = characterConfig.relationShipPoints.id;
					var relationShipPointsId = characterConfig.relationShipLevel.id;
					
					CharacterConfig tmpChar = null;
					if (!RelationshipPointsToCharacter.TryGetValue(relationShipLevelId, out tmpChar))
					{
						RelationshipPointsToCharacter.Add(relationShipLevelId, characterConfig);
					}
					else
					{
						var text =
							$"Character with resource id {relationShipLevelId} already exists. It is {tmpChar.characterName}. - Trying to add {characterConfig.characterName}";
						throw new Exception(text);
					}

					if (!RelationshipLevelToCharacter.TryGetValue(relationShipPointsId, out tmpChar))
					{
						RelationshipLevelToCharacter.Add(relationShipPointsId, characterConfig);
					}
					else
					{
						var text =
							$"Character with resource id {relationShipPointsId} already exists. It is {tmpChar.characterName}. - Trying to add {characterConfig.characterName}";
						throw new Exception(text);
					}
				}
			}
		}

		public CharacterConfig PlayerCharacterConfig => playerCharacterConfig;

		public CharacterConfig[] characters
		{
			get;
			private set;
		}

		public Dictionary<int, CharacterConfig> RelationshipPointsToCharacter
		{
			get { return relationshipPointsToCharacter; }
			private set { relationshipPointsToCharacter = value; }
		}

		public Dictionary<int, CharacterConfig> RelationshipLevelToCharacter
		{
			get { return relationshipLevelToCharacter; }
			private set { relationshipLevelToCharacter = value; }
		}

		/// <summary>
		/// Checks the points table, then the level table, then the user's current romantic
		/// character. For example, a config that is that character's relationShipLevel returns the
		/// character.
		/// </summary>
		public CharacterConfig GetCharacterByRelationshipResource(GameResourceConfig config)
		{
			CharacterConfig characterConfig;
			if (RelationshipPointsToCharacter.TryGetValue(config.id, out characterConfig))
			{
				return characterConfig;
			}

			if (RelationshipLevelToCharacter.TryGetValue(config.id, out characterConfig))
			{
				return characterConfig;
			}

			// Throws rather than returning null when the user's interest is None, Romance or
			// otherwise unregistered.
			characterConfig = GetRomanticInterestConfig(userDataModel.RomanticInterest);

			if (characterConfig.relationShipLevel == config || characterConfig.relationShipPoints == config)
			{
				return characterConfig;
			}

			return null;
		}

		/// <summary>
		/// An unknown id returns null; only a null id throws.
		/// </summary>
		public CharacterConfig GetCharacterConfig(string id)
		{
			if (id == null)
			{
				throw new Exception("Requested Character id can not be null");
			}
			
			CharacterConfig characterConfig;
			idToCharacter.TryGetValue(id, out characterConfig);
			return characterConfig;
		}

		/// <summary>
		/// Unlike the other lookups, a miss here throws instead of returning null.
		/// </summary>
		public CharacterConfig GetRomanticInterestConfig(RomanticInterest interest)
		{
			CharacterConfig characterConfig;
			if (!romanticCharacters.TryGetValue(interest, out characterConfig))
			{
				throw new Exception($"cannot find character for interest: {interest}");
			}
			return characterConfig;
		}

		
		/// <summary>
		/// This field and the tables below are filled only by the array constructor.
		/// playerCharacterConfig stays null if no config sets isPlayer.
		/// </summary>
		private CharacterConfig playerCharacterConfig;
		private Dictionary<int, CharacterConfig> relationshipPointsToCharacter;
		private Dictionary<int, CharacterConfig> relationshipLevelToCharacter;
		private Dictionary<string, CharacterConfig> idToCharacter;
		private Dictionary<RomanticInterest, CharacterConfig> romanticCharacters;
	}
}
