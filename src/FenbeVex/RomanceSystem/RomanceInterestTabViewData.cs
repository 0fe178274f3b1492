/*
 * Collects relationship character view data into a list through chainable add calls and hands the
 * collected characters back through GetCharacters.
 */
using FenbeVex.Game.RelationshipSystem;
using FenbeVex.Utilities;
using System.Collections.Generic;

namespace FenbeVex.RomanceSystem
{
    public class RomanceInterestTabViewData
    {
        private readonly IList<RelationshipCharacterViewData> _characters = new List<RelationshipCharacterViewData>();

        public RomanceInterestTabViewData AddCharacter(RelationshipCharacterViewData character)
        {
            _characters.Add(character);
            // Returning the same instance lets several AddCharacter and AddCharacters calls be
            // chained in one expression.
            return this;
        }

        public RomanceInterestTabViewData AddCharacters(IList<RelationshipCharacterViewData> characters)
        {
            foreach (RelationshipCharacterViewData character in characters)
            {
                AddCharacter(character);
            }
            return this;
        }

        public RomanceInterestTabViewData AddCharacters(RelationshipCharacterViewData[] characters)
        {
            // Converts the array and routes it through the list overload, so every element still
            // goes through AddCharacter.
            return AddCharacters(characters.ToList());
        }

        public IList<RelationshipCharacterViewData> GetCharacters()
        {
            return _characters.ToArray();
        }
    }
}
