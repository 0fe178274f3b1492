/*
 * Classes characters whose romanticInterest is Romance as romantic, so the base manager skips
 * their slide-ins and popups.
 */
using FenbeVex.Configs;

namespace FenbeVex.RelationshipSystem
{
    public class RomanceRelationshipsManager : RelationshipsManager
    {
        public RomanceRelationshipsManager()
        {
        }

        protected override bool IsRomanceCharacter(CharacterConfig character)
        {
            return character.romanticInterest == RomanticInterest.Romance;
        }
    }
}
