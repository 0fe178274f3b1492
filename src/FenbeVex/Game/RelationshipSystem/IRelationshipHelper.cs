/*
 * Declares conversion of a character config into relationship character view data.
 */
using FenbeVex.Configs;

namespace FenbeVex.Game.RelationshipSystem
{
    public interface IRelationshipHelper
    {
        RelationshipCharacterViewData ToRelationshipCharacter(CharacterConfig characterConfig);
    }
}
