/*
 * Declares read access to character configs. It holds the player's config, the full character
 * array and two int-keyed lookup dictionaries, one by relationship points and one by relationship
 * level. It also finds configs by id, by relationship resource config or by romantic interest.
 */
using FenbeVex.RelationshipSystem;
using FenbeVex.UserResourceEngine.Configs;
using System.Collections.Generic;

namespace FenbeVex.Configs
{
    public interface ICharacterCollectionConfig
    {
        CharacterConfig PlayerCharacterConfig { get; }

        CharacterConfig[] characters { get; }

        Dictionary<int, CharacterConfig> RelationshipPointsToCharacter { get; }

        Dictionary<int, CharacterConfig> RelationshipLevelToCharacter { get; }

        CharacterConfig GetCharacterConfig(string id);

        CharacterConfig GetCharacterByRelationshipResource(GameResourceConfig config);

        CharacterConfig GetRomanticInterestConfig(RomanticInterest interest);
    }
}
