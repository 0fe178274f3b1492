/*
 * Holds one character's worn item ids and worn color ids. Clone copies both sequences into new
 * lists, so the copy does not share them with the source.
 */
using System.Collections.Generic;
using FenbeVex.Configs;
using FenbeVex.Core.Patterns.Clone;
using FenbeVex.Utilities;
using Newtonsoft.Json;

namespace FenbeVex.Game.Characters
{
    public class CharacterItems : ICloneable<CharacterItems>
    {
        public IEnumerable<string> wornItems;
        public IEnumerable<string> wornColors;

        public CharacterItems Clone()
        {
            CharacterItems clone = new CharacterItems();
            clone.wornColors = wornColors.ToList();
            clone.wornItems = wornItems.ToList();
            return clone;
        }
    }
}
